/*
 * Exercises ManagedPluginHost against the built SamplePlugin. The tests cover loading the plug-in
 * that the manifest names, reading its declared topics and fields, and the order in which
 * connection, account, order and position callbacks reach the adapter. Callbacks are not raised
 * while the plug-in makes them: a test calls PumpMessages on the host to deliver them, so every
 * assertion about events or completions comes after a pump. xUnit makes a new class instance for
 * each test, so each test gets a new host and an empty events list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;
using Trading;
using Xunit;

namespace Tests.ManagedPluginHost
{
    public class ManagedPluginHostTests
    {
        // tests/bin/<Configuration>/net48 -> tests/SamplePlugin/bin/<Configuration>/net48
        static readonly string PluginDirectory = Path.Combine(
            new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Parent.Parent.FullName,
            "SamplePlugin", "bin", new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name, "net48");

        readonly global::ManagedPluginHost.ManagedPluginHost host = new global::ManagedPluginHost.ManagedPluginHost(PluginDirectory);
        readonly List<string> events = new List<string>();

        /// <summary>
        /// Loads the plug-in and records each connection-state, account, order and position
        /// callback in events as one text line. It then connects with settings naming account A-1
        /// and pumps once, so the callbacks made during connect are in events before the caller
        /// asserts.
        /// </summary>
        IEldarelPluginAdapter Connect()
        {
            IEldarelPluginAdapter plugin = host.LoadPlugin();
            plugin.OnConnectionStateEventHandler += state => events.Add("state " + state);
            plugin.OnAccountDataEventHandler += account => events.Add("account " + account.Id);
            plugin.OnOrderDataEventHandler += order => events.Add("order " + order.Id + " " + order["type"]);
            plugin.OnPositionDataEventHandler += position => events.Add("position " + position.Id);
            plugin.Connect("Account=\"A-1\"");
            host.PumpMessages();
            return plugin;
        }

        [Fact]
        public void LoadsThePluginOfTheManifestInItsDirectory()
        {
            IEldarelPluginAdapter plugin = host.LoadPlugin();

            Assert.NotNull(plugin);
            // A second LoadPlugin returns the same adapter instance, so the host loads the plug-in
            // once and keeps it.
            Assert.Same(plugin, host.LoadPlugin());
        }

        [Fact]
        public void LoadPluginInfoGivesTheTopicsAndTheirFields()
        {
            PluginInfo info = host.LoadPluginInfo();

            Assert.Equal("SamplePlugin", info.id);
            Assert.Equal("sample", info.entitlementBit);
            var order = info.topics.Single(topic => topic.type == TopicType.Order);
            Assert.Contains(order.fields, field => field.Id == "limit-price" && field.Type == typeof(double?));
            Assert.Contains(info.topics, topic => topic.type == TopicType.Account);
            Assert.Contains("quantity", info.orderInputs);
        }

        [Fact]
        public void ConnectedIsRaisedOnlyAfterTheHistoriesEndAndOrdersWaitForTheAccounts()
        {
            Connect();

            // SamplePlugin sends Connected before the order and sends the order before the
            // account, yet Connected comes last and the order follows the account: the host holds
            // Connected until EndOfAllHistory and holds orders until the accounts are in.
            Assert.Equal(new[] { "state Connecting", "account A-1", "order O-1 Limit", "position P-1", "state Connected" }, events);
        }

        [Fact]
        public void APlacedOrderCompletesItsRequestAndIsRaisedOnThePump()
        {
            IEldarelPluginAdapter plugin = Connect();
            events.Clear();
            var completed = new List<string>();
            var order = new ApplicationSideRecordData();
            order["symbol"] = "IBM";
            order["account"] = "A-1";
            order["type"] = "Market";
            order["quantity"] = 3;

            // The completion handler is not called inside PlaceOrder, so completed stays empty
            // until the pump. SamplePlugin renames the order to "P-" plus its symbol, so the id
            // reported here is P-IBM.
            plugin.PlaceOrder(order, (data, error) => completed.Add(data.Id + " " + (error ?? "ok")));
            Assert.Empty(completed);
            host.PumpMessages();

            Assert.Equal(new[] { "P-IBM ok" }, completed);
            Assert.Equal(new[] { "order P-IBM Market" }, events);
        }

        [Fact]
        public void AFailedRequestGivesItsErrorToTheHandlerAndTheEvent()
        {
            IEldarelPluginAdapter plugin = Connect();
            var errors = new List<string>();
            plugin.OnOrderOperationCompletedEventHandler += (data, error) => errors.Add("event " + error);
            var order = new ApplicationSideRecordData { Id = "X" };

            plugin.CancelOrder(order, (data, error) => errors.Add("handler " + error));
            host.PumpMessages();

            // The plug-in's failure text reaches the per-request handler first and then the
            // OnOrderOperationCompleted event, unchanged both times.
            Assert.Equal(new[] { "handler Unknown order X.", "event Unknown order X." }, errors);
        }

        [Fact]
        public void GetDomainsGivesWhatThePluginSetOnTheTicket()
        {
            IEldarelPluginAdapter plugin = Connect();
            var order = new ApplicationSideRecordData();
            order["type"] = "Market";

            // The domains and read-only flags are the ones SamplePlugin's UpdateControls sets for
            // a ticket built from this order. With type Market, limit-price comes back read-only.
            DomainsAndReadonly domains = plugin.GetDomains(order, true);

            Assert.Equal(new object[] { "A-1", "A-2" }, domains.GetDomain("account"));
            Assert.Equal(new object[] { "Market", "Limit" }, domains.GetDomain("type"));
            Assert.True(domains.GetReadonly("limit-price"));
            Assert.False(domains.GetReadonly("account"));
            // A new ticket with no type yet hands the plug-in an invalid order type.
            Assert.False(plugin.GetDomains(new ApplicationSideRecordData(), true).GetReadonly("limit-price"));
        }

        [Fact]
        public void ADirectoryWithoutAManifestIsRefused()
        {
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(directory);
            try
            {
                File.WriteAllText(Path.Combine(directory, "other.manifest"), "<Other />");
                // The folder holds a .manifest file, but not the add-in manifest the host looks
                // for, so the constructor rejects the directory with a plain Exception.
                var exception = Assert.Throws<Exception>(() => new global::ManagedPluginHost.ManagedPluginHost(directory));
                Assert.Equal("Could not find add-in XML manifest in target directory.", exception.Message);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }
    }
}
