/*
 * Marks a class as a test suit for discovery, with an optional display name and description; one
 * per class.
 */
using System;

namespace TradingAPITestRunner
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TestSuitAttribute : Attribute
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }

        public TestSuitAttribute()
        {
        }

        public TestSuitAttribute(string DisplayName, string Description)
        {
            this.DisplayName = DisplayName;
            this.Description = Description;
        }
    }
}
