/*
 * Describes one test method and runs it. The constructor reads names and settings from the method,
 * its class and its attribute. SetConfig stores the configuration in static BaseTestAction state.
 * Execute reads that configuration to build a host, wraps the host in a connection, optionally
 * loads the plugin, and invokes the method on a fresh instance of its declaring class. While the
 * test runs, the connection's error and log events are forwarded through this object's own events,
 * and they are unhooked afterwards. Cleanup runs even when the test throws.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using ManagedPluginHost;

namespace TradingAPITestRunner
{
    [DebuggerDisplay("{Id}")]
    [Serializable]
    public class TestCase
    {
        public TestCase(MethodInfo TestMethod, TestAttribute TestAttribute)
        {
            this.TestMethod = TestMethod;

            // An empty display name falls back to the method name.
            DisplayName = string.IsNullOrEmpty(TestAttribute.DisplayName) ? TestMethod.Name : TestAttribute.DisplayName;

            TestSuiteId = GetTestSuiteId();
            TestSuiteDisplayName = GetTestSuiteDisplayName();

            Description = TestAttribute.Description;

            HostInitializerType = TestAttribute.HostInitializerType;
            AutoLoadPlugin = TestAttribute.AutoLoadPlugin;
            // The Id joins the class name and the method name; for example, method Connect on
            // class LoginTests gives "LoginTests.Connect".
            Id = string.Format("{0}.{1}", TestMethod.DeclaringType.Name, TestMethod.Name);
        }

        private string GetTestSuiteId()
        {
            return TestMethod.DeclaringType.Name;
        }

        private string GetTestSuiteDisplayName()
        {
            // Inherited suite attributes count because inherit is true; a missing or blank display
            // name falls back to the class name.
            var attribute = (TestSuitAttribute)TestMethod.DeclaringType.GetCustomAttributes(typeof(TestSuitAttribute), true).FirstOrDefault();

            return attribute==null || string.IsNullOrEmpty(attribute.DisplayName)
                ? TestMethod.DeclaringType.Name
                : attribute.DisplayName;
        }

        public void SetConfig(ITestConfig Value)
        {
            BaseTestAction.TestConfig = Value;
        }

        public void Execute()
        {
            // Passing null arguments calls the public parameterless constructor, so every test
            // class needs one, and each run gets a new instance.
            var instance = Activator.CreateInstance(TestMethod.DeclaringType, null);

            try
            {
                IHostInitializer hostInitializer;

                if (HostInitializerType != null)
                {
                    // The named type must implement IHostInitializer and have a parameterless
                    // constructor; otherwise creation or the cast throws.
                    hostInitializer = (IHostInitializer)Activator.CreateInstance(HostInitializerType);
                }
                else
                {
                    hostInitializer = new DefaultHostInitializer();
                }

                BaseTestAction.Connection = Connection.CreateInstance(hostInitializer.CreateHost(BaseTestAction.TestConfig.PluginDirectory));

                BaseTestAction.Connection.UnexpectedError += OnUnexpectedError;
                BaseTestAction.Connection.EventLogMessage += OnEventLogMessage;

                if (AutoLoadPlugin)
                {
                    BaseTestAction.Connection.LoadPlugin();
                }

                ((Action)Delegate.CreateDelegate(typeof(Action), instance, TestMethod))();
            }
            finally
            {
                // Unhooking here stops the statically held connection from calling back into this
                // test case after the test ends.
                if (BaseTestAction.Connection != null)
                {
                    BaseTestAction.Connection.UnexpectedError -= OnUnexpectedError;
                    BaseTestAction.Connection.EventLogMessage -= OnEventLogMessage;

                    BaseTestAction.Connection.DetachUnhandledExceptionHandler();
                }

                Cleanup();
            }
        }

        private void OnUnexpectedError(UnexpectedException UnexpectedException)
        {
            if (UnexpectedError != null)
                UnexpectedError(UnexpectedException);
        }

        private void OnEventLogMessage(string Message)
        {
            if (EventLogMessage != null)
                EventLogMessage(Message);
        }

        public void Cleanup()
        {
            BaseTestAction.Cleanup();
        }

        private MethodInfo TestMethod { get; set; }
        public string Id { get; private set; }
		public string DisplayName { get; private set; }
        public string TestSuiteId { get; private set; }
        public string TestSuiteDisplayName { get; private set; }
        public string Description { get; private set; }

        private Type HostInitializerType { get; set; }
        private bool AutoLoadPlugin { get; set; }

        public event Action<UnexpectedException> UnexpectedError;
        public event Action<string> EventLogMessage;
    }
}
