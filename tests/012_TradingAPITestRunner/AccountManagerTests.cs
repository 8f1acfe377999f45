/*
 * Tests the trading test runner's grid controller and account manager window against a live plugin
 * connection. WithConnection builds a connection around a fresh TestPlugin, connects it, passes
 * both to a test and tears the connection down afterwards. The grid tests push orders through the
 * plugin's host and pump messages so the controller updates a ListView. The last test drives the
 * AccountManager form itself and reads its private menu items and status label by reflection.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;
using TradingAPITestRunner;
using TradingAPITestRunner.Tests;
using Xunit;

namespace Tests.TradingAPITestRunner
{
    public class AccountManagerTests
    {
        /// <summary>
        /// Connects with an empty connection string and pumps host messages until the state is
        /// Connected or 5 seconds pass. It does not assert the connection, so a connection that
        /// times out shows up as a failure in the test's own assertions.
        /// </summary>
        static void WithConnection(Action<TestPlugin, Connection> test)
        {
            var plugin = new TestPlugin();
            var connection = Connection.CreateInstance(new global::ManagedPluginHost.ManagedPluginHost(TestRunnerTests.PluginDirectory, plugin));
            try
            {
                connection.LoadPlugin();
                connection.Plugin.Connect(string.Empty);
                for (var watch = Stopwatch.StartNew(); connection.State != ConnectionState.Connected && watch.ElapsedMilliseconds < 5000; )
                    connection.Host.PumpMessages();
                test(plugin, connection);
            }
            finally
            {
                // Runs even when the test throws, so every connection is destroyed.
                connection.DestroyInstance();
            }
        }

        [Fact]
        public void RefreshedOrderRowStaysSelected()
        {
            WithConnection((plugin, connection) =>
            {
                var grid = new ListView();
                // The controller type is looked up by name in the Connection assembly and built
                // through reflection with the grid, the connection and the order topic. The
                // instance is not kept, so only its handling of the connection's messages fills
                // the grid.
                Activator.CreateInstance(typeof(Connection).Assembly.GetType("TradingAPITestRunner.GridController"), grid, connection, TopicType.Order);
                var order = new OrderData("1", "ES") { Account = plugin.DefaultAccount, Type = new OrderType(StandardOrderType.Limit), State = OrderState.Working };
                plugin.PluginHost.SendOrder(order);
                connection.Host.PumpMessages();
                grid.Items[0].Selected = true;

                // The same order object is sent again: the grid must update the existing row
                // instead of adding one, and the row must keep its selection.
                plugin.PluginHost.SendOrder(order);
                connection.Host.PumpMessages();
                Assert.Single(grid.Items);
                Assert.True(grid.Items[0].Selected);
            });
        }

        [Fact]
        public void ADisconnectClearsTheRowsAndKeepsTheColumns()
        {
            WithConnection((plugin, connection) =>
            {
                var grid = new ListView();
                Activator.CreateInstance(typeof(Connection).Assembly.GetType("TradingAPITestRunner.GridController"), grid, connection, TopicType.Order);
                // The column count is taken before any order arrives, so the last check shows that
                // a disconnect leaves the columns unchanged.
                int columns = grid.Columns.Count;
                plugin.PluginHost.SendOrder(new OrderData("1", "ES") { Account = plugin.DefaultAccount, Type = new OrderType(StandardOrderType.Market) });
                connection.Host.PumpMessages();
                Assert.Single(grid.Items);

                connection.Plugin.Disconnect();
                connection.Host.PumpMessages();
                Assert.Empty(grid.Items);
                Assert.NotEqual(0, columns);
                Assert.Equal(columns, grid.Columns.Count);
            });
        }

        static T Field<T>(object form, string name)
        {
            // Reads a private instance field by name; a misspelled name makes GetField return
            // null, and the call then throws.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void AfterAnUnexpectedErrorTheMenusAndStatusLineShowTheConnectionGone()
        {
            var config = new TestConfig { PluginDirectory = TestRunnerTests.PluginDirectory, ConnectionString = string.Empty };
            using (var manager = new AccountManager(new EventLogWindow()) { TestConfig = config })
            {
                manager.Show();
                Field<ToolStripMenuItem>(manager, "connectToolStripMenuItem").PerformClick();
                var status = Field<ToolStripStatusLabel>(manager, "connectionStatusLabel");
                // Pumps the form's messages until the label reads Connected or 5 seconds pass; the
                // assertion after the loop reports a timeout.
                for (var watch = Stopwatch.StartNew(); status.Text != "Connected" && watch.ElapsedMilliseconds < 5000; )
                    Application.DoEvents();
                Assert.Equal("Connected", status.Text);

                // what the message loop does with an exception that escapes a click handler
                Application.OnThreadException(new InvalidOperationException("unknown symbol"));
                // Checked straight after the call, because OnThreadException raises the
                // ThreadException event synchronously.
                Assert.Equal("Disconnected", status.Text);
                Assert.True(Field<ToolStripMenuItem>(manager, "connectToolStripMenuItem").Enabled);
                Assert.False(Field<ToolStripMenuItem>(manager, "orderTicketWindowToolStripMenuItem").Enabled);
            }
        }
    }
}
