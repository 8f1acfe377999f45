/*
 * Tests the Connection wrapper's state through connect, disconnect, an unexpected plug-in error,
 * and destruction while a symbol window is still open. PumpUntil pumps the host for up to 5
 * seconds and then asserts the condition. Connected builds a Connection around a given TestPlugin
 * and waits until it is connected; other test classes reuse it and must call DestroyInstance
 * themselves.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using TradingAPITestRunner;
using TradingAPITestRunner.Tests;
using Xunit;

namespace Tests.TradingAPITestRunner
{
    public class ConnectionTests
    {
        internal static void PumpUntil(Connection connection, Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000)
                connection.Host.PumpMessages();
            // The condition is checked once more after the loop, so a timeout fails the test here.
            Assert.True(condition());
        }

        [Fact]
        public void StateFollowsConnectAndDisconnect()
        {
            // This overload takes only the plug-in folder, with no TestPlugin instance to script.
            var connection = Connection.CreateInstance(TestRunnerTests.PluginDirectory);
            try
            {
                connection.LoadPlugin();
                Assert.Equal(ConnectionState.Disconnected, connection.State);

                connection.Plugin.Connect(string.Empty);
                PumpUntil(connection, () => connection.State == ConnectionState.Connected);

                connection.Plugin.Disconnect();
                PumpUntil(connection, () => connection.State == ConnectionState.Disconnected);
            }
            finally
            {
                connection.DestroyInstance();
            }
        }

        [Fact]
        public void UnexpectedErrorOfThePluginIsReportedAndEndsTheConnection()
        {
            var plugin = new TestPlugin();
            var connection = Connection.CreateInstance(new global::ManagedPluginHost.ManagedPluginHost(TestRunnerTests.PluginDirectory, plugin));
            UnexpectedException reported = null;
            connection.UnexpectedError += e => reported = e;
            try
            {
                connection.LoadPlugin();
                connection.Plugin.Connect(string.Empty);
                PumpUntil(connection, () => connection.State == ConnectionState.Connected);

                // From now on each pump throws. Connection must wrap the exception in an
                // UnexpectedException, raise UnexpectedError and move to InternalError.
                plugin.PumpMessagesHandler = p => { throw new InvalidOperationException("broken feed"); };
                PumpUntil(connection, () => reported != null);
                Assert.Equal("broken feed", reported.InnerException.Message);
                Assert.Equal(ConnectionState.InternalError, connection.State);
            }
            finally
            {
                connection.DestroyInstance();
            }
        }

        internal static Connection Connected(TestPlugin plugin)
        {
            var connection = Connection.CreateInstance(new global::ManagedPluginHost.ManagedPluginHost(TestRunnerTests.PluginDirectory, plugin));
            connection.LoadPlugin();
            connection.Plugin.Connect(string.Empty);
            PumpUntil(connection, () => connection.State == ConnectionState.Connected);
            return connection;
        }

        [Fact]
        public void ASymbolWindowLeftOpenAfterItsConnectionEndedAsksNothing()
        {
            var connection = Connected(new TestPlugin());
            using (var window = new SymbolDataWindow { Connection = connection })
            {
                window.Show();
                // The connection is destroyed while the window still refers to it; the window's
                // subscribe button must then do nothing rather than throw or ask the user.
                connection.DestroyInstance();
                var button = window.Controls.Find("subscribeButton", true).OfType<Button>().Single();
                // Record.Exception returns null when the action throws nothing.
                Assert.Null(Record.Exception(() => button.PerformClick()));
            }
        }
    }
}
