using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using Trading;
using Xunit;

namespace Tests.VelraNor
{
    /// <summary>
    /// The VelraNor plug-in loaded by ManagedPluginHost from its build output, connected on a thread whose
    /// synchronization context runs what is posted to it when the thread pumps, as the program's UI thread
    /// does, and what it has sent through the host.
    /// </summary>
    sealed class PluginSession : IDisposable
    {
        // tests/bin/<Configuration>/net48 -> 006_VelraNor/bin/<Configuration>/net48
        static readonly string PluginDirectory = Path.Combine(
            new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Parent.Parent.Parent.FullName,
            "006_VelraNor", "bin", new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name, "net48");

        /// <summary>
        /// Mono's WindowsFormsSynchronizationContext posts to the thread that made the process's first control,
        /// which in a test run may be another test's thread that no longer pumps: this one runs its posts in Pump.
        /// </summary>
        sealed class PumpedContext : SynchronizationContext
        {
            readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                posted.Enqueue(() => callback(state));
            }

            public void Run()
            {
                Action action;
                for (int count = posted.Count; count > 0 && posted.TryDequeue(out action); count--)
                    action();
            }
        }

        readonly SynchronizationContext previousContext = SynchronizationContext.Current;
        readonly PumpedContext context = new PumpedContext();
        public readonly global::ManagedPluginHost.ManagedPluginHost Host = new global::ManagedPluginHost.ManagedPluginHost(PluginDirectory);
        public readonly IEldarelPluginAdapter Plugin;
        public readonly List<ConnectionState> States = new List<ConnectionState>();
        public readonly List<string> Messages = new List<string>();
        public readonly List<ApplicationSideRecordData> Accounts = new List<ApplicationSideRecordData>();
        public readonly List<ApplicationSideRecordData> Orders = new List<ApplicationSideRecordData>();
        public readonly List<ApplicationSideRecordData> Positions = new List<ApplicationSideRecordData>();
        public readonly List<ApplicationSideRecordData> Executions = new List<ApplicationSideRecordData>();
        public readonly List<QuoteData> Quotes = new List<QuoteData>();
        public readonly List<SymbolData> Symbols = new List<SymbolData>();

        public PluginSession(string password = "demo", string connection = "Demo")
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Plugin = Host.LoadPlugin();
            Plugin.OnConnectionStateEventHandler += States.Add;
            Plugin.OnMessageDataEventHandler += message => Messages.Add((string)message["text"]);
            Plugin.OnAccountDataEventHandler += Accounts.Add;
            Plugin.OnOrderDataEventHandler += Orders.Add;
            Plugin.OnPositionDataEventHandler += Positions.Add;
            Plugin.OnExecutionDataEventHandler += Executions.Add;
            Plugin.OnQuoteDataEventHandler += Quotes.Add;
            Plugin.OnSymbolDataEventHandler += Symbols.Add;
            Plugin.Connect("Login=\"demo\" Password=\"" + password + "\" CurrentConnection=\"" + connection + "\"");
            Pump(() => States.Contains(ConnectionState.Connected) || States.Contains(ConnectionState.Blocked));
        }

        /// <summary>Pumps the host and the thread's messages until the condition holds, three seconds at most.</summary>
        public void Pump(Func<bool> until)
        {
            DateTime end = DateTime.Now.AddSeconds(3);
            do
            {
                Application.DoEvents();
                context.Run();
                Host.PumpMessages();
                if (until())
                    return;
                Thread.Sleep(5);
            }
            while (DateTime.Now < end);
            Assert.True(until(), "timed out");
        }

        /// <summary>Pumps for the given time, for what must not come.</summary>
        public void Run(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            Pump(() => DateTime.Now >= end);
        }

        /// <summary>Runs an order request and pumps until its callback: "ok ID" or the error.</summary>
        public string Request(Action<OrderOperationCompletedEventHandler> request)
        {
            string result = null;
            request((data, error) => result = error ?? "ok " + data.Id);
            Pump(() => result != null);
            return result;
        }

        public string Place(string account, string symbol, OrderAction action, string type, int quantity, double? price = null, string positionId = null)
        {
            var order = new ApplicationSideRecordData();
            order["account"] = account;
            order["symbol"] = symbol;
            order["action"] = action;
            order["type"] = type;
            order["quantity"] = quantity;
            order[type == "Stop" ? "stop-price" : "limit-price"] = price;
            order["position-id"] = positionId;
            return Request(handler => Plugin.PlaceOrder(order, handler));
        }

        public ApplicationSideRecordData Last(List<ApplicationSideRecordData> records, string id)
        {
            return records.LastOrDefault(record => record.Id == id);
        }

        public void Dispose()
        {
            if (States.Contains(ConnectionState.Connected))
            {
                Plugin.Disconnect();
                Pump(() => States.Last() == ConnectionState.Disconnected);
            }
            Host.FreePlugin();
            SynchronizationContext.SetSynchronizationContext(previousContext);
        }
    }
}
