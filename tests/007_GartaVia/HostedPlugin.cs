using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Trading;
using Xunit;

namespace Tests.GartaVia
{
    /// <summary>
    /// The host keeps the loaded plug-in's supported order types process-wide, so these tests run
    /// apart from any other plug-in's.
    /// </summary>
    [CollectionDefinition("GartaVia", DisableParallelization = true)]
    public sealed class GartaViaCollection { }

    /// <summary>
    /// 007 loaded from its build folder (dll and manifest) by the program's Connection through the
    /// host, with the records the host hands on gathered as the Account Manager receives them.
    /// </summary>
    sealed class HostedPlugin : IDisposable
    {
        /// <summary>
        /// Owns the loaded plug-in, and DestroyInstance in Dispose ends it.
        /// </summary>
        readonly global::TradingAPITestRunner.Connection m_connection;
        public readonly global::ManagedPluginHost.ManagedPluginHost Host;
        public readonly IEldarelPluginAdapter Plugin;
        /// <summary>
        /// The lists grow in the order the host delivers events and are never cleared, so Last
        /// gives the newest record.
        /// </summary>
        public readonly List<ConnectionState> States = new List<ConnectionState>();
        public readonly List<string> Messages = new List<string>();
        public readonly List<ApplicationSideRecordData> Orders = new List<ApplicationSideRecordData>();
        public readonly List<ApplicationSideRecordData> Positions = new List<ApplicationSideRecordData>();
        public readonly List<ApplicationSideRecordData> Executions = new List<ApplicationSideRecordData>();
        public readonly List<ApplicationSideRecordData> Accounts = new List<ApplicationSideRecordData>();
        public readonly List<SymbolData> Symbols = new List<SymbolData>();
        public readonly List<QuoteData> Quotes = new List<QuoteData>();
        public readonly List<MarketDepthData> Depths = new List<MarketDepthData>();

        /// <summary>
        /// The test assembly's own folder, with CodeBase's file URI turned into a local path.
        /// </summary>
        static readonly string s_tests = Path.GetDirectoryName(new Uri(typeof(HostedPlugin).Assembly.CodeBase).LocalPath);
        /// <summary>
        /// Climbs four levels from the test output folder into 007_GartaVia's bin, reusing the name
        /// of the output folder's parent: for an output folder ending in bin/Debug/net48, this
        /// gives 007_GartaVia/bin/Debug/net48.
        /// </summary>
        static readonly string s_directory = Path.Combine(s_tests, "..", "..", "..", "..", "007_GartaVia", "bin", Directory.GetParent(s_tests).Name, "net48");

        public HostedPlugin()
        {
            // The instance is created from the plug-in's build folder and loaded, and only then
            // are Host and Plugin read from it.
            m_connection = global::TradingAPITestRunner.Connection.CreateInstance(s_directory);
            m_connection.LoadPlugin();
            Host = m_connection.Host;
            Plugin = m_connection.Plugin;

            // Handlers are attached before any Connect call, so events from the start of a session
            // are recorded.
            Plugin.OnConnectionStateEventHandler += States.Add;
            // Only the text field of each message record is kept, unboxed as a string.
            Plugin.OnMessageDataEventHandler += m => Messages.Add((string)m["text"]);
            Plugin.OnOrderDataEventHandler += Orders.Add;
            Plugin.OnPositionDataEventHandler += Positions.Add;
            Plugin.OnExecutionDataEventHandler += Executions.Add;
            Plugin.OnAccountDataEventHandler += Accounts.Add;
            Plugin.OnSymbolDataEventHandler += Symbols.Add;
            Plugin.OnQuoteDataEventHandler += Quotes.Add;
            Plugin.OnMarketDepthDataEventHandler += Depths.Add;
        }

        /// <summary>A plug-in logged in as the stand-in's demo user.</summary>
        public static HostedPlugin Connected()
        {
            var hosted = new HostedPlugin();
            hosted.Connect("demo", "demo");
            // Fails the test, rather than returning an unconnected plug-in, if Connected does not
            // appear within three seconds.
            Assert.True(hosted.PumpUntil(() => hosted.States.Contains(ConnectionState.Connected)));
            return hosted;
        }

        public void Connect(string login, string password)
        {
            // Server and port are fixed, and only the login and password vary.
            Plugin.Connect(string.Format("Login=\"{0}\" Password=\"{1}\" Server=\"127.0.0.1\" Port=\"49000\"", login, password));
        }

        /// <summary>Sends an order request as the order ticket does; returns its error, or null once it succeeded.</summary>
        public string Request(Action<ApplicationSideRecordData, OrderOperationCompletedEventHandler> call, ApplicationSideRecordData order)
        {
            string error = null;
            bool done = false;
            // The completion callback stores the error and sets done. PumpUntil pumps until that
            // happens, and the error is returned, with null meaning success.
            call(order, (data, e) => { error = e; done = true; });
            Assert.True(PumpUntil(() => done));
            return error;
        }

        public static ApplicationSideRecordData Order(string symbol, string type, OrderAction action, int quantity, double? limitPrice = null)
        {
            var order = new ApplicationSideRecordData();
            order["symbol"] = symbol;
            order["account"] = "DEMO-1";
            order["type"] = type;
            order["action"] = action;
            order["quantity"] = quantity;
            // limit-price is written only when given, so a market order has no such field. The
            // account is always DEMO-1.
            if (limitPrice != null)
                order["limit-price"] = limitPrice;
            return order;
        }

        /// <summary>Pumps the host's messages until the condition holds, for three seconds at most.</summary>
        public bool PumpUntil(Func<bool> condition)
        {
            // The loop pumps first and tests the condition after each pump, so PumpUntil(() =>
            // true) pumps exactly once. It gives up after 3000 ms and sleeps 10 ms between rounds.
            var watch = Stopwatch.StartNew();
            while (true)
            {
                Host.PumpMessages();
                if (condition())
                    return true;
                if (watch.ElapsedMilliseconds > 3000)
                    return false;
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            // Disconnects only when the newest state is Connected, so a session already ended by
            // the server or by a failed login skips it.
            if (States.LastOrDefault() == ConnectionState.Connected)
                Plugin.Disconnect();
            m_connection.DestroyInstance();
        }
    }
}
