/*
 * Marks a method as a test and carries the settings that a TestCase copies from it: display name,
 * description, an optional host initializer type, and whether the plugin is loaded before the test
 * runs. Every constructor turns automatic loading on and partial meta information off.
 */
using System;

namespace TradingAPITestRunner
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class TestAttribute : Attribute
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// When this is left null, the test case falls back to the default host initializer.
        /// </summary>
        public Type HostInitializerType { get; set; }
        public bool AutoLoadPlugin { get; set; }
        public bool PartialMetaInformation { get; set; }

        public TestAttribute()
        {
            AutoLoadPlugin = true;
            PartialMetaInformation = false;
        }

        public TestAttribute(string DisplayName)
        {
            this.DisplayName = DisplayName;
            AutoLoadPlugin = true;
            PartialMetaInformation = false;
        }

        public TestAttribute(string DisplayName, string Description)
        {
            this.DisplayName = DisplayName;
            this.Description = Description;
            AutoLoadPlugin = true;
            PartialMetaInformation = false;
        }
    }
}
