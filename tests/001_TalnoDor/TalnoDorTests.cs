/*
 * Runs the 001 plug-in end to end through a ManagedPluginHost built on the plug-in's output
 * folder. Each test gets a fresh host and plug-in, records the plug-in's events into lists, and
 * disconnects in Dispose. Calls into the plug-in only start requests, and the answers come back
 * through handlers, so every wait goes through PumpUntil, which pumps the host until a condition
 * holds or five seconds pass. Request wraps place, replace and cancel so a test gets one string,
 * either the order id or the error text, and LastOrder reads the newest report for an id. The
 * tests cover connection states and refusals, order life cycles, fills with their positions and
 * balance, symbol data, quotes and depth, and the ticket's domains and read-only fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using Trading;
using Xunit;

namespace Tests.TalnoDor
{
    /// <summary>
    /// The 001 plug-in loaded by the host from its build output, on the in-memory broker stand-in.
    /// </summary>
    public class TalnoDorTests : IDisposable
    {
        // tests/bin/<Configuration>/net48 -> 001_TalnoDor/bin/<Configuration>/net48
        static readonly string PluginDirectory = Path.Combine(
            new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Parent.Parent.Parent.FullName,
            "001_TalnoDor", "bin", new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name, "net48");
        /// <summary>
        /// Settings are space-separated key="value" pairs. The refusal tests below drop the
        /// password, give a wrong one or name an unknown system, and expect Blocked.
        /// </summary>
        const string Login = "user=\"demo\" password=\"demo\" system=\"Simulator\"";

        /// <summary>
        /// xUnit makes a new instance of the class for each fact, so these fields and the
        /// constructor run once per test and nothing recorded is shared between tests.
        /// </summary>
        readonly global::ManagedPluginHost.ManagedPluginHost host = new global::ManagedPluginHost.ManagedPluginHost(PluginDirectory);
        readonly IEldarelPluginAdapter plugin;
        /// <summary>
        /// Each entry is prefixed with its kind, as in "state Connected" or "account SIM-1001", so
        /// tests can look entries up with Contains.
        /// </summary>
        readonly List<string> events = new List<string>();
        /// <summary>
        /// Holds every order report in arrival order, so an id may appear many times; LastOrder
        /// takes the newest.
        /// </summary>
        readonly List<ApplicationSideRecordData> orders = new List<ApplicationSideRecordData>();

        public TalnoDorTests()
        {
            // The handlers are attached before any Connect, so no state, message or account raised
            // during connection is lost.
            plugin = host.LoadPlugin();
            plugin.OnConnectionStateEventHandler += state => events.Add("state " + state);
            plugin.OnMessageDataEventHandler += message => events.Add("message " + message["text"]);
            plugin.OnAccountDataEventHandler += account => events.Add("account " + account.Id);
            plugin.OnOrderDataEventHandler += order => orders.Add(order);
        }

        public void Dispose()
        {
            // Runs after every test, including those that never connected and the one that has
            // already disconnected.
            plugin.Disconnect();
        }

        /// <summary>Pumps until the condition holds, for at most five seconds.</summary>
        void PumpUntil(Func<bool> condition)
        {
            // The condition is checked before the first pump, so one that already holds returns at
            // once. The final Assert evaluates it again, so a timeout fails the test instead of
            // letting it go on with missing data.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < end)
            {
                // Each pass pumps once and sleeps 10 ms, so the wait makes at most about 500
                // passes.
                host.PumpMessages();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        void Connect()
        {
            plugin.Connect(Login);
            PumpUntil(() => events.Contains("state Connected"));
        }

        /// <summary>Sends a request and pumps until its handler runs; gives the order id, or the error.</summary>
        string Request(Action<ApplicationSideRecordData, OrderOperationCompletedEventHandler> send, ApplicationSideRecordData order)
        {
            // Stays null until the completion handler runs. The handler stores the error when
            // there is one, else the id of the record it is given, so both a success and a refusal
            // end the wait. A handler that gives neither leaves PumpUntil to time out and fail.
            string result = null;
            send(order, (data, error) => result = error ?? data.Id);
            PumpUntil(() => result != null);
            return result;
        }

        /// <summary>
        /// Builds a new-order record with no id. The limit defaults to null, so a market order
        /// still carries a "limit-price" key set to null.
        /// </summary>
        static ApplicationSideRecordData Order(string symbol, string account, string type, int quantity, OrderAction action, double? limit = null)
        {
            var order = new ApplicationSideRecordData();
            order["symbol"] = symbol;
            order["account"] = account;
            order["type"] = type;
            order["quantity"] = quantity;
            order["action"] = action;
            order["limit-price"] = limit;
            return order;
        }

        /// <summary>
        /// Returns null until a report for the id has arrived, which is why callers wait on it or
        /// use ?. before indexing.
        /// </summary>
        ApplicationSideRecordData LastOrder(string id) => orders.LastOrDefault(order => order.Id == id);

        [Fact]
        public void ConnectsWithGoodCredentialsSendsTheAccountsAndDisconnects()
        {
            // The accounts are checked right after Connected with no further pumping, so both
            // account reports must have been raised by then.
            Connect();

            Assert.Contains("account SIM-1001", events);
            Assert.Contains("account SIM-1002", events);
            plugin.Disconnect();
            PumpUntil(() => events.Contains("state Disconnected"));
        }

        [Fact]
        public void IncompleteSettingsAndBadCredentialsAreBlocked()
        {
            // With no password the plug-in must refuse before trying, so Blocked comes without any
            // Connecting state.
            plugin.Connect("user=\"demo\" system=\"Simulator\"");
            PumpUntil(() => events.Contains("state Blocked"));
            Assert.Contains("message Enter the user, password and system", events);
            Assert.DoesNotContain("state Connecting", events);

            // The list is cleared so the second attempt's assertions see only that attempt's
            // events.
            events.Clear();
            plugin.Connect("user=\"demo\" password=\"wrong\" system=\"Simulator\"");
            PumpUntil(() => events.Contains("state Blocked"));
            Assert.Contains("message invalid user name or password", events);
            Assert.DoesNotContain("state Connected", events);
        }

        [Fact]
        public void ARefusalWithBracesInItsTextReachesTheHostAsTheMessage()
        {
            // Braces, which a .NET composite format string would read as a placeholder, must reach
            // the host unchanged in the refusal text.
            plugin.Connect("user=\"demo\" password=\"demo\" system=\"Sim{1}\"");
            PumpUntil(() => events.Contains("state Blocked"));
            Assert.Contains("message unknown system Sim{1}", events);
        }

        [Fact]
        public void AnOrderIsPlacedModifiedAndCancelledWithItsReports()
        {
            Connect();

            string id = Request(plugin.PlaceOrder, Order("ESZ6.CME", "SIM-1001", "Limit", 2, OrderAction.Buy, 4000));
            // The answer to the place request can come before the first order report, so the test
            // waits for the report before reading it.
            PumpUntil(() => LastOrder(id) != null);
            Assert.Equal(OrderState.Working, LastOrder(id)["state"]);
            // The report must keep the limit as the double 4000.0; a boxed value of another
            // numeric type would not equal it.
            Assert.Equal(4000.0, LastOrder(id)["limit-price"]);

            ApplicationSideRecordData change = Order("ESZ6.CME", "SIM-1001", "Limit", 3, OrderAction.Buy, 4001);
            change.Id = id;
            Assert.Equal(id, Request(plugin.ReplaceOrder, change));
            // object.Equals compares the boxed report value with a boxed int 3, so a quantity
            // reported as 3.0 would never match and the wait would time out.
            PumpUntil(() => Equals(LastOrder(id)["quantity"], 3));
            Assert.Equal(4001.0, LastOrder(id)["limit-price"]);

            Assert.Equal(id, Request(plugin.CancelOrder, new ApplicationSideRecordData { Id = id }));
            PumpUntil(() => Equals(LastOrder(id)["state"], OrderState.Canceled));
        }

        [Fact]
        public void ALineThatIsOpenOrPartlyFilledIsAWorkingOrder()
        {
            // The plug-in's own order wrapper and the broker's line, from the host's plug-in folder.
            Assembly rapi = Assembly.LoadFrom(Path.Combine(PluginDirectory, "RApi.dll"));
            // Both assemblies come from the plug-in's output folder and are used through
            // reflection and dynamic, since the test names neither type at compile time.
            Type wrapper = Assembly.LoadFrom(Path.Combine(PluginDirectory, "TalnoDor.dll")).GetType("TalnoDor.ApiWrappers.Order");
            // These match LINE_STATUS_OPEN and LINE_STATUS_PARTIAL in Constants, and each must map
            // to Working.
            foreach (string status in new[] { "open", "partial" })
            {
                dynamic line = Activator.CreateInstance(rapi.GetType("com.omnesys.rapi.LineInfo"));
                line.Status = status;
                // The line gets a default-constructed AccountInfo as well as a status before the
                // wrapper reads it.
                line.Account = (dynamic)Activator.CreateInstance(rapi.GetType("com.omnesys.rapi.AccountInfo"));
                dynamic order = Activator.CreateInstance(wrapper);
                order.lineInfo = line;
                Assert.Equal(OrderState.Working, (OrderState)order.Status);
            }
        }

        [Fact]
        public void AnOrderPlacedThroughTheHostPutsTheRecordsEntryOnTheEventLog()
        {
            var entries = new List<string>();
            // The handler and the check below both lock the list, so it is never read while
            // another thread is adding an entry.
            host.EventLogMessage += entry => { lock (entries) entries.Add(entry); };
            Connect();
            string id = Request(plugin.PlaceOrder, Order("ESZ6.CME", "SIM-1001", "Limit", 2, OrderAction.Buy, 4000));
            // Looks for an entry that names the record type TalnoDor.OrderData and contains this
            // order's id in quotes.
            PumpUntil(() => { lock (entries) return entries.Any(entry => entry.StartsWith("Type: TalnoDor.OrderData, content:") && entry.Contains("id = '" + id + "'")); });
        }

        [Fact]
        public void RequestsTheBrokerRefusesFailWithItsText()
        {
            Connect();

            // 1000 contracts is outside the broker's range of 1 to 100. The handler gets the
            // refusal text, which Request returns in place of an id.
            Assert.Equal("quantity must be from 1 to 100", Request(plugin.PlaceOrder, Order("ESZ6.CME", "SIM-1001", "Market", 1000, OrderAction.Sell)));

            string id = Request(plugin.PlaceOrder, Order("ESZ6.CME", "SIM-1001", "Market", 1, OrderAction.Sell));
            // ?. gives null until the first report exists, and Equals(null, Filled) is false, so
            // the wait keeps going instead of throwing.
            PumpUntil(() => Equals(LastOrder(id)?["state"], OrderState.Filled));
            // A filled order can no longer be cancelled or replaced, and both requests must fail
            // with the same text.
            Assert.Equal("order is not working", Request(plugin.CancelOrder, new ApplicationSideRecordData { Id = id }));
            ApplicationSideRecordData change = Order("ESZ6.CME", "SIM-1001", "Market", 2, OrderAction.Sell);
            change.Id = id;
            Assert.Equal("order is not working", Request(plugin.ReplaceOrder, change));
        }

        [Fact]
        public void AFillGivesAnExecutionAPositionAndAccountUpdates()
        {
            var executions = new List<ApplicationSideRecordData>();
            var positions = new List<ApplicationSideRecordData>();
            var accounts = new List<ApplicationSideRecordData>();
            plugin.OnExecutionDataEventHandler += execution => executions.Add(execution);
            plugin.OnPositionDataEventHandler += position => positions.Add(position);
            plugin.OnAccountDataEventHandler += account => accounts.Add(account);
            var symbols = new List<SymbolData>();
            plugin.OnSymbolDataEventHandler += symbol => symbols.Add(symbol);
            Connect();
            // The contract's price scale gives the open P&L in points.
            plugin.SubscribeSymbol("NQZ6.CME");
            // Waits for the symbol data so the contract's price scale is known before the fill.
            PumpUntil(() => symbols.Count > 0);

            string id = Request(plugin.PlaceOrder, Order("NQZ6.CME", "SIM-1002", "Market", 2, OrderAction.Buy));
            PumpUntil(() => executions.Count > 0 && positions.Count > 1);

            // Single also checks that one fill of two contracts gives one execution, not one per
            // contract.
            ApplicationSideRecordData execution = executions.Single();
            Assert.Equal(id, execution["order"]);
            Assert.Equal(2, execution["quantity"]);
            Assert.Equal(true, execution["buy"]);
            Assert.Equal(LastOrder(id)["average-price"], execution["price"]);
            Assert.Equal(OrderState.Filled, LastOrder(id)["state"]);
            // Position ids join account and symbol: SIM-1002 and NQZ6.CME give SIM-1002NQZ6.CME.
            Assert.All(positions, position => Assert.Equal("SIM-1002NQZ6.CME", position.Id));
            Assert.Equal(2, positions.Last()["quantity"]);
            Assert.Equal(execution["price"], positions.Last()["average-price"]);
            // The open P&L is multiplied by 100, divided by 25 and rounded by Convert.ToInt32. For
            // example, an open P&L of 12.5 gives 12.5 * 100 / 25 = 50.
            Assert.Equal(Convert.ToInt32((double)positions.Last()["open-pl"] * 100 / 25), positions.Last()["open-pl-points"]);
            // 50000 cash less a commission of 2.5 a contract.
            Assert.Equal(49995.0, accounts.Last(account => account.Id == "SIM-1002")["balance"]);

            // A second fill on the same account and contract is an execution of its own.
            Request(plugin.PlaceOrder, Order("NQZ6.CME", "SIM-1002", "Market", 1, OrderAction.Buy));
            PumpUntil(() => executions.Count > 1);
            Assert.NotEqual(executions[0].Id, executions[1].Id);
        }

        [Fact]
        public void SymbolInfoIsSentForKnownContractsAndRefusedForOthers()
        {
            var symbols = new List<SymbolData>();
            plugin.OnSymbolDataEventHandler += symbol => symbols.Add(symbol);
            Connect();

            // Three requests: a known contract, an unknown root, and a symbol without its
            // exchange.
            plugin.SubscribeSymbol("ESZ6.CME");
            plugin.SubscribeSymbol("XXZ6.CME");
            plugin.SubscribeSymbol("ESZ6");
            // Every request, refused ones included, must produce one SymbolData, or the count
            // never reaches 3.
            PumpUntil(() => symbols.Count == 3);

            SymbolData es = symbols.Single(symbol => symbol.Id == "ESZ6.CME");
            Assert.True(es.Valid);
            Assert.Equal(SymbolType.Future, es.Type);
            Assert.Equal(50, es.PointValue);
            Assert.Equal(100, es.PriceScale);
            Assert.Equal(25, es.MinMovement);
            // Refusals arrive as SymbolData with Valid false, not as missing reports.
            Assert.False(symbols.Single(symbol => symbol.Id == "XXZ6.CME").Valid);
            Assert.False(symbols.Single(symbol => symbol.Id == "ESZ6").Valid);
        }

        [Fact]
        public void QuotesAndDepthFollowTheMarket()
        {
            var quotes = new List<QuoteData>();
            var depths = new List<MarketDepthData>();
            plugin.OnQuoteDataEventHandler += quote => quotes.Add(quote);
            plugin.OnMarketDepthDataEventHandler += depth => depths.Add(depth);
            Connect();

            plugin.SubscribeQuote("CLF7.NYMEX");
            plugin.SubscribeMarketDepth("CLF7.NYMEX");
            // The first values come at once, the next with the broker's price moves; between the
            // updates of one move the two sides may not yet agree.
            PumpUntil(() => quotes.Count > 10 && depths.Count > 30 && Settled(quotes.Last(), depths.Last()));

            Assert.Equal("CLF7.NYMEX", quotes.Last().Id);
            Assert.Equal("CLF7.NYMEX", depths.Last().Id);
        }

        /// <summary>One tick between bid and ask, five levels a side, and no crossed levels.</summary>
        static bool Settled(QuoteData quote, MarketDepthData depth) =>
            Math.Abs((quote.AskPrice ?? 0) - (quote.BidPrice ?? 0) - 0.01) < 1e-6
            && depth.Bids.Length == 5 && depth.Asks.Length == 5
            && depth.Bids.Max(entry => entry.Price) < depth.Asks.Min(entry => entry.Price);

        [Fact]
        public void AMarketTicketOffersOnlyTheExpiryTheOrderIsSentWith()
        {
            Connect();
            ApplicationSideRecordData order = Order("ESZ6.CME", "SIM-1001", "Market", 1, OrderAction.Buy);
            // true asks for the domains of a new order. The last expiry offered for a market order
            // is put on the order before placing it.
            object[] offered = plugin.GetDomains(order, true).GetDomain("expiry");
            order["expiry"] = offered.Last();

            string id = Request(plugin.PlaceOrder, order);
            PumpUntil(() => LastOrder(id) != null);
            // The sequence comparison requires the domain to hold exactly one value, the expiry
            // the order report comes back with.
            Assert.Equal(offered, new[] { LastOrder(id)["expiry"] });
        }

        [Fact]
        public void TheOrderTicketEnablesThePricesOfTheOrderType()
        {
            Connect();
            var order = new ApplicationSideRecordData();
            order["type"] = "Limit";

            DomainsAndReadonly place = plugin.GetDomains(order, true);
            Assert.Equal(new object[] { "SIM-1001", "SIM-1002" }, place.GetDomain("account"));
            Assert.Equal(new object[] { OrderExpiry.DayOrder }, place.GetDomain("expiry"));
            Assert.False(place.GetReadonly("limit-price"));
            Assert.True(place.GetReadonly("stop-price"));
            Assert.False(place.GetReadonly("account"));

            order["type"] = "Stop";
            // false asks for a replace ticket. A Stop type turns the two prices around, and the
            // account is read-only.
            DomainsAndReadonly replace = plugin.GetDomains(order, false);
            Assert.True(replace.GetReadonly("limit-price"));
            Assert.False(replace.GetReadonly("stop-price"));
            Assert.True(replace.GetReadonly("account"));
        }
    }
}
