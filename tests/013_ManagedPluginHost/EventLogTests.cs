using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using Trading;
using Xunit;

namespace Tests.ManagedPluginHost
{
    public class EventLogTests
    {
        // tests/bin/<Configuration>/net48 -> 001_TalnoDor/bin/<Configuration>/net48
        static readonly string PluginDirectory = Path.Combine(
            new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Parent.Parent.Parent.FullName,
            "001_TalnoDor", "bin", new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name, "net48");

        [Fact]
        public void AnOrderPlacedThroughTheHostPutsTheRecordsEntryOnTheEventLog()
        {
            var host = new global::ManagedPluginHost.ManagedPluginHost(PluginDirectory);
            var entries = new List<string>();
            host.EventLogMessage += entry => { lock (entries) entries.Add(entry); };
            IEldarelPluginAdapter plugin = host.LoadPlugin();
            var states = new List<ConnectionState>();
            plugin.OnConnectionStateEventHandler += states.Add;
            string id = null;
            try
            {
                plugin.Connect("user=\"demo\" password=\"demo\" system=\"Simulator\"");
                PumpUntil(host, () => states.Contains(ConnectionState.Connected));
                var order = new ApplicationSideRecordData();
                order["symbol"] = "ESZ6.CME";
                order["account"] = "SIM-1001";
                order["type"] = "Limit";
                order["quantity"] = 2;
                order["action"] = OrderAction.Buy;
                order["limit-price"] = 4000.0;
                plugin.PlaceOrder(order, (data, error) => id = error ?? data.Id);

                PumpUntil(host, () => id != null && Entries(entries).Any(entry => entry.StartsWith("Type: TalnoDor.OrderData, content:")
                    && entry.Contains("id = '" + id + "'") && entry.Contains("symbol = 'ESZ6.CME'")));
            }
            finally
            {
                plugin.Disconnect();
            }
        }

        static string[] Entries(List<string> entries)
        {
            lock (entries)
                return entries.ToArray();
        }

        static void PumpUntil(global::ManagedPluginHost.ManagedPluginHost host, Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < end)
            {
                host.PumpMessages();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }
    }
}
