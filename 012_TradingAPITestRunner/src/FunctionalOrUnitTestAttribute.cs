/*
 * Marks a test method just as the base test attribute does, except that every constructor turns
 * automatic plugin loading off, so the test case runs without the plugin loaded beforehand.
 */
using System;

namespace TradingAPITestRunner
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class FunctionalOrUnitTestAttribute : TestAttribute
    {
        public FunctionalOrUnitTestAttribute()
        {
            AutoLoadPlugin = false;
        }

        public FunctionalOrUnitTestAttribute(string DisplayName)
            : base(DisplayName)
        {
            AutoLoadPlugin = false;
        }

        public FunctionalOrUnitTestAttribute(string DisplayName, string Description)
            : base(DisplayName, Description)
        {
            AutoLoadPlugin = false;
        }
    }
}
