/*
 * Checks that MainWindow offers no Stop button and that closing the window ends the test runner's
 * thread. A TemporarySettingsFolder is created per test instance and disposed afterwards.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TradingAPITestRunner;
using Xunit;

namespace Tests.TradingAPITestRunner
{
    public class MainWindowTests : IDisposable
    {
        readonly TemporarySettingsFolder m_Settings = new TemporarySettingsFolder();

        public void Dispose()
        {
            m_Settings.Dispose();
        }

        [Fact]
        public void OnlyClosingTheWindowStopsTheRunner()
        {
            var controller = new TestController();
            var window = new MainWindow(controller);
            window.Show();
            // Selects the toolbar, excluding the StatusStrip, which is also a ToolStrip.
            var buttons = window.Controls.OfType<ToolStrip>().Single(strip => !(strip is StatusStrip)).Items.OfType<ToolStripButton>();
            Assert.DoesNotContain("&Stop", buttons.Select(button => button.Text));

            window.Close();
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // The runner and its thread are private, so they are read by reflection. After Close,
            // the thread must no longer be alive.
            var runner = typeof(TestController).GetField("m_TestCaseRunner", flags).GetValue(controller);
            Assert.False(((Thread)runner.GetType().GetField("_Thread", flags).GetValue(runner)).IsAlive);
        }
    }
}
