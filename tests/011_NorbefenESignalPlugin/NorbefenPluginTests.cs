/*
 * xUnit tests that drive the Norbefen plug-in from outside through NorbefenHarness and its stub
 * server. They cover one-time-code sign-in, settings read in a second AppDomain, connecting with
 * good and bad tokens, placing, replacing and cancelling orders, fills, symbol mapping, quotes,
 * order-ticket field domains and option symbol conversion. Each test creates and disposes its own
 * harness. The order tests first connect, then assert on the order records that WaitFor finds.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using Trading;
using Xunit;

namespace Tests.Norbefen
{
    public class NorbefenPluginTests
    {
        static ApplicationSideRecordData Order(NorbefenHarness h, string id, OrderState state)
        {
            // Waits up to the harness default of 5 seconds for an order record with this id and
            // state. It returns null if none arrives.
            return h.WaitFor<ApplicationSideRecordData>(o => o.Id == id && (OrderState)o["state"] == state);
        }

        [Fact]
        public void SignIn_CodeFromSigninPage_GivesToken_OnlyOnce()
        {
            using (var h = new NorbefenHarness())
            {
                string code = h.SigninCode();
                string settings = h.SignIn(code);
                // The sign-in form opened by the "Sign in" button is still listed among the open
                // forms after the dialog closes.
                Assert.Contains(Application.OpenForms.Cast<Form>(), f => f.GetType().Name == "SigninForm");
                // The settings string embeds the code used and a 32-hex-digit token; 86400 seconds
                // is one day.
                Assert.Matches("AuthCode=\"" + code + "\" AccessToken=\"[0-9a-f]{32}\" ExpiresIn=\"86400\"", settings);

                // A second attempt with the same code is refused, so the dialog does not end with
                // OK and SignIn returns null.
                Assert.Null(h.SignIn(code));
            }
        }

        [Fact]
        public void SecondDomain_AsTheRunnerMakesIt_ReachesTheConfiguredAddress()
        {
            using (var h = new NorbefenHarness())
            {
                // This config file holds only BaseUri, the server's address. The new domain reads
                // its settings from that file rather than from the harness's in-memory overrides.
                string config = Path.GetTempFileName();
                File.WriteAllText(config, "<configuration><configSections><sectionGroup name=\"applicationSettings\" type=\"System.Configuration.ApplicationSettingsGroup, System\">"
                    + "<section name=\"Norbefen.ESignal.Plugin.Properties.Settings\" type=\"System.Configuration.ClientSettingsSection, System\" /></sectionGroup></configSections>"
                    + "<applicationSettings><Norbefen.ESignal.Plugin.Properties.Settings><setting name=\"BaseUri\" serializeAs=\"String\"><value>" + h.Server.BaseUri
                    + "</value></setting></Norbefen.ESignal.Plugin.Properties.Settings></applicationSettings></configuration>");
                // The domain shares the test's ApplicationBase, so the test assembly and its
                // dependencies resolve there.
                AppDomain domain = AppDomain.CreateDomain("test case", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
                try
                {
                    // Only strings cross the domain boundary; the plug-in is loaded again inside
                    // the new domain from its file path.
                    domain.SetData("plugin", h.Plugin.Location);
                    domain.SetData("code", h.SigninCode());
                    // DoCallBack is given a static method, so no test object has to be passed into
                    // the other domain.
                    domain.DoCallBack(TradeTheCode);
                    // The token result comes back as a boolean that TradeTheCode stored with
                    // SetData.
                    Assert.True((bool)domain.GetData("token"));
                }
                finally
                {
                    // The domain is unloaded before the config file it uses is deleted.
                    AppDomain.Unload(domain);
                    File.Delete(config);
                }
            }
        }

        // the settings page's call, made in that domain: the one-time code traded for a token at BaseUri
        static void TradeTheCode()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            // Loads the plug-in in this domain and calls the static GetAccessToken with the code.
            // The result counts as a token when it is non-null.
            Type controller = System.Reflection.Assembly.LoadFrom((string)domain.GetData("plugin")).GetType("Norbefen.ESignal.Plugin.AuthorizationController");
            domain.SetData("token", controller.GetMethod("GetAccessToken").Invoke(null, new[] { domain.GetData("code") }) != null);
        }

        [Fact]
        public void Connect_ValidToken_SendsAccountsAndPositions_ThenDisconnects()
        {
            // Connect with no argument first signs in through the dialog to obtain a connection
            // string.
            using (var h = new NorbefenHarness().Connect())
            {
                Assert.Equal(ConnectionState.Connected, h.Records<ConnectionState>().Last());
                var accounts = h.Records<NorbefenHarness.Account>().Select(a => a.D).ToList();
                Assert.Equal(new object[] { "10001", 100000.0, 228000.0 }, new[] { accounts[0]["id"], accounts[0]["balance"], accounts[0]["BuyingPower_Stock"] });
                // The second account has no option buying power, so that field reads as null.
                Assert.Equal(new object[] { "10002", 25000.0, null }, new[] { accounts[1]["id"], accounts[1]["balance"], accounts[1]["BuyingPower_Option"] });
                var ibm = h.Records<NorbefenHarness.Position>().Single().D;
                Assert.Equal(new object[] { "IBM", 100, 135.0 }, new[] { ibm["symbol"], ibm["quantity"], ibm["average-price"] });

                h.Adapter.Disconnect();
                // Waits for a nullable state, so a timeout shows up as null rather than a default
                // enum value.
                Assert.Equal(ConnectionState.Disconnected, h.WaitFor<ConnectionState?>(s => s == ConnectionState.Disconnected));
            }
        }

        [Fact]
        public void Connect_ExpiredOrUnknownToken_IsRefused()
        {
            using (var h = new NorbefenHarness())
            {
                // The first token was issued two hours ago with a one-hour lifetime, so it has
                // expired. The second token is current but unknown to the server.
                string format = "AccessToken=\"{0}\" IssuedAt=\"{1}\" ExpiresIn=\"3600\"";
                h.Connect(string.Format(CultureInfo.InvariantCulture, format, "anything", DateTime.Now.AddHours(-2)));
                h.Connect(string.Format(CultureInfo.InvariantCulture, format, "unknown", DateTime.Now));

                // Two message boxes, closed by the Connect timer, in the order shown: one for the
                // expired token and one for the refused token.
                Assert.Equal(new[] { "Norbefen Brokerage Authorization Expired.", "Norbefen Brokerage" }, h.MessageBoxes);
                Assert.Equal(ConnectionState.Disconnected, h.Records<ConnectionState>().Last());
                Assert.DoesNotContain(ConnectionState.Connected, h.Records<ConnectionState>());
                Assert.Empty(h.Records<NorbefenHarness.Account>());
            }
        }

        [Fact]
        public void PlaceOrder_LimitBelowMarketStaysOpen_UnknownSymbolFails()
        {
            using (var h = new NorbefenHarness().Connect())
            {
                // A limit of 180 is below the stub's market, so the order is accepted and stays
                // Working.
                var placed = h.Run(c => h.Adapter.PlaceOrder(h.Order("10001", "AAPL", OrderAction.Buy, 10, "Limit", 180), c));
                Assert.Null(placed.Error);
                Assert.Equal(180.0, Order(h, placed.Id, OrderState.Working)["limit-price"]);

                // An unknown symbol is reported through the completion's error rather than an
                // exception.
                var failed = h.Run(c => h.Adapter.PlaceOrder(h.Order("10001", "ZZZZ", OrderAction.Buy, 10, "Market"), c));
                Assert.Contains("Unknown symbol", failed.Error);
            }
        }

        [Fact]
        public void ReplaceOrder_PriceInPlace_QuantityAsCancelAndNewOrder()
        {
            using (var h = new NorbefenHarness().Connect())
            {
                string id = h.Run(c => h.Adapter.PlaceOrder(h.Order("10001", "AAPL", OrderAction.Buy, 10, "Limit", 180), c)).Id;

                // A price-only change keeps the same order id and shows up as an update of that
                // order.
                Assert.Null(h.Run(c => h.Adapter.ReplaceOrder(h.Order("10001", "AAPL", OrderAction.Buy, 10, "Limit", 185, id), c)).Error);
                Assert.NotNull(h.WaitFor<ApplicationSideRecordData>(o => o.Id == id && (double?)o["limit-price"] == 185));

                // A quantity change cancels the original order and opens a new one under a
                // different id. The new order carries the quantity of 20 and the limit of 185.
                Assert.Null(h.Run(c => h.Adapter.ReplaceOrder(h.Order("10001", "AAPL", OrderAction.Buy, 20, "Limit", 185, id), c)).Error);
                Assert.NotNull(Order(h, id, OrderState.Canceled));
                var replacement = h.WaitFor<ApplicationSideRecordData>(o => o.Id != id && (int)o["quantity"] == 20);
                Assert.Equal(new object[] { OrderState.Working, 185.0 }, new[] { replacement["state"], replacement["limit-price"] });
            }
        }

        [Fact]
        public void CancelOrder_OpenOrderCancelled_SecondCancelFails()
        {
            using (var h = new NorbefenHarness().Connect())
            {
                // The same record is passed to the placement and to both cancels.
                var order = h.Order("10002", "MSFT", OrderAction.Buy, 5, "Limit", 400);
                string id = h.Run(c => h.Adapter.PlaceOrder(order, c)).Id;

                Assert.Null(h.Run(c => h.Adapter.CancelOrder(order, c)).Error);
                Assert.Equal("10002", Order(h, id, OrderState.Canceled)["account"]);

                // A second cancel of an already cancelled order completes with an error.
                Assert.NotNull(h.Run(c => h.Adapter.CancelOrder(order, c)).Error);
            }
        }

        [Fact]
        public void MarketOrders_Fill_AndTheRefreshSendsExecutionsAndPositions()
        {
            using (var h = new NorbefenHarness().Connect())
            {
                string buy = h.Run(c => h.Adapter.PlaceOrder(h.Order("10001", "AAPL", OrderAction.Buy, 10, "Market"), c)).Id;
                // Sells the 100 IBM shares seen at connect, so the refreshed IBM position drops to
                // zero.
                h.Run(c => h.Adapter.PlaceOrder(h.Order("10001", "IBM", OrderAction.Sell, 100, "Market"), c));

                var fill = h.WaitFor<NorbefenHarness.Execution>(e => (string)e.D["order"] == buy).D;
                // The buy fills 10 shares at 190.01, the same price the quote test expects as the
                // ask.
                Assert.Equal(new object[] { 10, 190.01, true }, new[] { fill["quantity"], fill["price"], fill["buy"] });
                Assert.NotNull(h.WaitFor<NorbefenHarness.Position>(p => (string)p.D["symbol"] == "AAPL" && (int)p.D["quantity"] == 10));
                Assert.NotNull(h.WaitFor<NorbefenHarness.Position>(p => (string)p.D["symbol"] == "IBM" && (int)p.D["quantity"] == 0));
            }
        }

        [Fact]
        public void MapSymbolFrom_KnownSymbolQuoted_UnknownEmpty()
        {
            using (var h = new NorbefenHarness().Connect())
            {
                Assert.Equal("AAPL", h.Adapter.MapSymbolFrom(new TestUserInput { OriginalUserInput = "AAPL" }));
                // A symbol the server doesn't know maps to an empty string, not null.
                Assert.Equal("", h.Adapter.MapSymbolFrom(new TestUserInput { OriginalUserInput = "ZZZZ" }));
            }
        }

        [Fact]
        public void SubscribeQuote_SendsTheQuote()
        {
            using (var h = new NorbefenHarness().Connect())
            {
                // The harness doesn't record quotes, so this test subscribes and adds them to
                // Events under the same lock.
                h.Adapter.OnQuoteDataEventHandler += d => { lock (h.Events) h.Events.Add(d); };
                h.Adapter.SubscribeQuote("AAPL");
                var quote = h.WaitFor<QuoteData>(q => q.Id == "AAPL");
                // Expected in the order bid, ask, last trade.
                Assert.Equal(new double?[] { 189.99, 190.01, 190 }, new[] { quote.BidPrice, quote.AskPrice, quote.TradePrice });
            }
        }

        [Fact]
        public void UpdateControls_AccountsFromProfile_PriceFieldsFollowTheType()
        {
            using (var h = new NorbefenHarness().Connect())
            {
                // For a Market order, the account choices come from the signed-in profile, and
                // both price fields are read-only.
                DomainsAndReadonly market = h.Adapter.GetDomains(h.Order("10001", "AAPL", OrderAction.Buy, 10, "Market"), true);
                Assert.Equal(new object[] { "10001", "10002" }, market.GetDomain("account"));
                Assert.Equal(new object[] { "Market", "Limit", "Stop", "StopLimit" }, market.GetDomain("type"));
                Assert.Equal(new object[] { OrderExpiry.DayOrder, OrderExpiry.GoodTillCancel }, market.GetDomain("expiry"));
                Assert.True(market.GetReadonly("limit-price") && market.GetReadonly("stop-price"));

                // For StopLimit, both the limit and the stop price become editable.
                DomainsAndReadonly stopLimit = h.Adapter.GetDomains(h.Order("10001", "AAPL", OrderAction.Buy, 10, "StopLimit", 180), true);
                Assert.False(stopLimit.GetReadonly("limit-price") || stopLimit.GetReadonly("stop-price"));
            }
        }

        [Fact]
        public void SubscribeSymbol_StockOrOptionType()
        {
            // No Connect is made here; symbol lookups are tested without signing in.
            using (var h = new NorbefenHarness())
            {
                h.Adapter.OnSymbolDataEventHandler += d => { lock (h.Events) h.Events.Add(d); };
                h.Adapter.SubscribeSymbol("AAPL");
                // In the expected results, an option symbol in eSignal form is reported as
                // SymbolType.CFD and a plain ticker as Stock.
                h.Adapter.SubscribeSymbol("O:AAPL 26C190");
                h.Host.PumpMessages();

                Assert.Equal(new SymbolType?[] { SymbolType.Stock, SymbolType.CFD }, h.Records<SymbolData>().Select(d => d.Type));
                Assert.All(h.Records<SymbolData>(), d => Assert.True(d.Valid));
            }
        }

        [Fact]
        public void OptionSymbol_ExpiringOnADayBelowTen_ConvertsBack()
        {
            using (var h = new NorbefenHarness())
            {
                Type helper = h.Plugin.GetType("Norbefen.ESignal.Plugin.Common.PluginHelper");
                // The one-string overload is selected explicitly, and the static method is invoked
                // with a null target.
                Func<string, string, string> convert = (name, symbol) => (string)helper.GetMethod(name, new[] { typeof(string) }).Invoke(null, new object[] { symbol });

                // Converts a Norbefen option symbol to eSignal form and checks that the reverse
                // conversion gives back the original string.
                string eSignal = convert("ConvertToESignalOptionSymbol", "AAPL260105C00190000");
                Assert.Equal("O:AAPL 26A190.00D5", eSignal);
                Assert.Equal("AAPL260105C00190000", convert("ConvertToNorbefenOptionSymbol", eSignal));
            }
        }
    }
}
