using System;
using System.Diagnostics;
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
                connection.DestroyInstance();
            }
        }

        [Fact]
        public void RefreshedOrderRowStaysSelected()
        {
            WithConnection((plugin, connection) =>
            {
                var grid = new ListView();
                Activator.CreateInstance(typeof(Connection).Assembly.GetType("TradingAPITestRunner.GridController"), grid, connection, TopicType.Order);
                var order = new OrderData("1", "ES") { Account = plugin.DefaultAccount, Type = new OrderType(StandardOrderType.Limit), State = OrderState.Working };
                plugin.PluginHost.SendOrder(order);
                connection.Host.PumpMessages();
                grid.Items[0].Selected = true;

                plugin.PluginHost.SendOrder(order);
                connection.Host.PumpMessages();
                Assert.Single(grid.Items);
                Assert.True(grid.Items[0].Selected);
            });
        }
    }
}
