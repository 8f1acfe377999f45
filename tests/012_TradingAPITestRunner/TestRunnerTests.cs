using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TradingAPITestRunner;
using TradingAPITestRunner.Tests;
using Xunit;

namespace Tests.TradingAPITestRunner
{
    public class TestRunnerTests : IDisposable
    {
        readonly TemporarySettingsFolder m_Settings = new TemporarySettingsFolder();

        public void Dispose()
        {
            m_Settings.Dispose();
        }

        // The build lays out 012's TestPlugin.manifest beside TradingAPITestRunner.exe, which holds Tests/TestPlugin.
        internal static string PluginDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        // Mono gives a new application domain the setup of the process's default domain, whose base is the
        // test host's directory; adding the test output there lets the runner's per-test domains find the program.
        // Mono drops a private path outside the base when it holds a dot, so the output is added through a link
        // in the temporary folder, which the caller deletes.
        static string LetNewDomainsFindTheProgram()
        {
            var link = Path.Combine(Path.GetTempPath(), "TradingAPITestRunner" + System.Diagnostics.Process.GetCurrentProcess().Id);
            System.Diagnostics.Process.Start("ln", "-sfn \"" + PluginDirectory + "\" \"" + link + "\"").WaitForExit();
            var defaultDomain = (AppDomain)typeof(AppDomain).GetProperty("DefaultDomain", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
#pragma warning disable 618
            defaultDomain.AppendPrivatePath(link);
#pragma warning restore 618
            return link;
        }

        [Fact]
        public void BuiltInSuitesRunAgainstTestPluginAndReportTheirOutcomes()
        {
            var link = LetNewDomainsFindTheProgram();
            var controller = new TestController();
            try
            {
                controller.Configuration.PluginDirectory = PluginDirectory;
                controller.Configuration.Timeout = 5;
                controller.Configuration.Symbols = new[] { new TestSymbol { UserInput = { OriginalUserInput = "ES" }, Valid = true } };
                controller.LoadTestCases();

                var completed = new List<TestCaseCompletedEventArgs>();
                var runCompleted = new ManualResetEvent(false);
                controller.Events.TestCaseCompleted += e => { lock (completed) completed.Add(e); };
                controller.Events.TestRunCompleted += () => runCompleted.Set();

                controller.SelectedTestCases = controller.AllTestCases;
                Assert.Equal(4, controller.SelectedTestCases.Count());
                controller.Run();
                Assert.True(runCompleted.WaitOne(60000), "the run did not complete");

                var outcomes = completed.ToDictionary(e => e.TestCase.DisplayName, e => e.Error);
                Assert.Null(outcomes["Loading & Unloading Test"]);
                Assert.Null(outcomes["Connect & Disconnect Test"]);
                Assert.Null(outcomes["Order Ticket Functionality Test"]);
                // TestPlugin maps no symbol unless a test hands it a mapping.
                var symbolError = Assert.IsType<ConditionFailedException>(outcomes["Symbol Information Query Test"]);
                Assert.Equal("Symbol could not be mapped", symbolError.Message);
            }
            finally
            {
                controller.Stop();
                File.Delete(link);
            }
        }

        [Fact]
        public void SavedSelectionIsRestoredWhenTheTestsAreLoaded()
        {
            var controller = new TestController();
            try
            {
                controller.Configuration.TestCases = new[] { "BasePluginTestSuit.ConnectDisconnectPluginTest", "RemovedSuit.Test" };
                controller.LoadTestCases();
                Assert.Equal(4, controller.AllTestCases.Count());
                Assert.Equal(new[] { "BasePluginTestSuit.ConnectDisconnectPluginTest" }, controller.SelectedTestCases.Select(t => t.Id));
            }
            finally
            {
                controller.Stop();
            }
        }

        [Fact]
        public void ConnectAndEnsureHandlesWhatThePluginPostsToTheTestsThread()
        {
            // As 006 does through its WinForms synchronization context, the plug-in answers Connect through
            // the message queue of the thread that called it. The control is made here: under Mono the first
            // control fixes the thread of every synchronization context's posts, which stays the tests' thread.
            var control = new Control();
            var plugin = new TestPlugin
            {
                ConnectHandler = (p, settings) =>
                {
                    control.CreateControl();
                    control.BeginInvoke(new MethodInvoker(() => TestPlugin.DefaultConnectHandler(p, settings)));
                }
            };
            BaseTestAction.TestConfig = new TestConfig { Timeout = 2 };
            BaseTestAction.Connection = Connection.CreateInstance(new global::ManagedPluginHost.ManagedPluginHost(PluginDirectory, plugin));
            Exception error = null;
            var thread = new Thread(() => { try { ConnectAndEnsure.Do(); } catch (Exception e) { error = e; } });
            thread.Start();
            thread.Join();
            BaseTestAction.Cleanup();
            Assert.Null(error);
        }
    }
}
