/*
 * Class attribute that may be applied many times and records a component name and a minimum
 * version as strings. Both are set only in the constructor.
 */
using System;

namespace MiroZa.quaviRel.Trading.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(string ComponentName, string MinimumVersion)
        {
            this.ComponentName = ComponentName;
            this.MinimumVersion = MinimumVersion;
        }

        public string ComponentName { get; private set; }
        public string MinimumVersion { get; private set; }
    }
}
