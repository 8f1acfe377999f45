/*
 * Drives the 006 plug-in through PluginSession, which the tests treat as connected once it is
 * constructed and disconnected once it is disposed. Its lists record what the plug-in reported,
 * and Last picks the newest record with a given id. Place and Request return "ok " plus the order
 * id on success, or the error text on failure. Pump waits for a condition, and Run lets a set span
 * pass. Account 1001 is the hedging account, where each buy opens its own position that a sell
 * closes by position id, and 1002 is the netting account, with one signed position per symbol.
 */
using System.Linq;
using System.Windows.Forms;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using Trading;
using Xunit;

namespace Tests.VelraNor
{
    public class VelraNorPluginTests
    {
        [Fact]
        public void TheRightPasswordConnectsWithBothAccountsAndDisconnects()
        {
            var session = new PluginSession();
            using (session)
            {
                // The constructor has already connected: the recorded states are exactly
                // Connecting, then Connected.
                Assert.Equal("Connecting Connected", string.Join(" ", session.States));
                // Account 1001 reports allow-hedging true and 1002 reports false, and the later
                // tests rely on this split.
                Assert.Equal(true, session.Last(session.Accounts, "1001")["allow-hedging"]);
                Assert.Equal(false, session.Last(session.Accounts, "1002")["allow-hedging"]);
            }
            // This is checked outside the using block, after Dispose has run.
            Assert.Equal(ConnectionState.Disconnected, session.States.Last());
        }

        [Fact]
        public void AWrongPasswordOrConnectionBlocksTheConnection()
        {
            using (var session = new PluginSession("wrong"))
            {
                // A wrong password goes from Connecting to Blocked, with no Connected state and no
                // account report.
                Assert.Equal("Connecting Blocked", string.Join(" ", session.States));
                Assert.Equal("Invalid user name or password", session.Messages.Last());
                Assert.Empty(session.Accounts);
            }
            using (var session = new PluginSession(connection: "Nowhere"))
                Assert.Equal("Invalid connection, please review your connection settings", session.Messages.Last());
        }

        [Fact]
        public void ASecondConnectionWithTheSameCredentialsIsBlocked()
        {
            // The first session stays connected while the second, with the same default
            // credentials, tries to connect.
            using (new PluginSession())
            using (var second = new PluginSession())
            {
                Assert.Equal(ConnectionState.Blocked, second.States.Last());
                Assert.StartsWith("A live broker connection with the same credentials exists.", second.Messages.Last());
            }
        }

        [Fact]
        public void MarketOrdersOnTheHedgingAccountFillIntoOnePositionPerTradeAndASellClosesOne()
        {
            using (var session = new PluginSession())
            {
                string first = FilledOrder(session, session.Place("1001", "EUR/USD", OrderAction.Buy, "Market", 10000));
                string second = FilledOrder(session, session.Place("1001", "EUR/USD", OrderAction.Buy, "Market", 3000));

                ApplicationSideRecordData order = session.Last(session.Orders, first);
                // Single checks for exactly one execution for the first order, and its quantity
                // and price must match the order's fill.
                ApplicationSideRecordData execution = session.Executions.Single(e => (string)e["order"] == first);
                Assert.Equal(10000, execution["quantity"]);
                Assert.Equal(order["average-price"], execution["price"]);
                string position = (string)order["position-id"];
                string otherPosition = (string)session.Last(session.Orders, second)["position-id"];
                // On the hedging account each fill gets its own position, so the two orders report
                // different position ids.
                Assert.NotEqual(position, otherPosition);
                Assert.Equal(10000, session.Last(session.Positions, position)["quantity"]);
                // Waits until the account reports used margin before closing a position.
                session.Pump(() => (double)session.Last(session.Accounts, "1001")["UsedMargin"] > 0);

                // A sell that names the position closes it instead of opening a short. The answer
                // is "ok " followed by an id that begins with the account number.
                Assert.StartsWith("ok 1001", session.Place("1001", "EUR/USD", OrderAction.Sell, "Market", 10000, positionId: position));
                session.Pump(() => (int)session.Last(session.Positions, position)["quantity"] == 0);
                // The closed position shows zero quantity and zero used margin, while the other
                // trade keeps its 3000.
                Assert.Equal(0.0, session.Last(session.Positions, position)["UsedMargin"]);
                Assert.Equal(3000, session.Last(session.Positions, otherPosition)["quantity"]);
                // Nothing was placed on 1002, so no order or position report may name it.
                Assert.DoesNotContain(session.Orders.Concat(session.Positions), record => (string)record["account"] == "1002");
            }
        }

        [Fact]
        public void ALimitOrderOnTheNettingAccountWaitsTillItsPriceIsChangedAndNetsIntoOnePositionPerSymbol()
        {
            using (var session = new PluginSession())
            {
                // A sell limit at 2.0 on the netting account. Substring(3) drops "ok " and leaves
                // the id.
                string id = session.Place("1002", "EUR/USD", OrderAction.Sell, "Limit", 20000, 2.0).Substring(3);
                session.Pump(() => session.Last(session.Orders, id) != null);
                // After 300 ms the order must still be working and unfilled.
                session.Run(300);
                Assert.Equal(OrderState.Working, session.Last(session.Orders, id)["state"]);

                // The replace keeps the id and account, lowers the quantity to 10000 and moves the
                // limit to 1.0, after which the order is expected to fill.
                ApplicationSideRecordData change = Order(id, "1002", OrderAction.Sell, "Limit", 10000);
                change["limit-price"] = 1.0;
                Assert.Equal("ok " + id, session.Request(handler => session.Plugin.ReplaceOrder(change, handler)));
                // FilledOrder expects the answer as Place gives it, so "ok " is put back in front
                // of the id.
                FilledOrder(session, "ok " + id);
                Assert.Equal(1.0, session.Last(session.Orders, id)["limit-price"]);
                // Netting positions are keyed by account and symbol: 1002 and EUR/USD give
                // 1002EUR/USD.
                session.Pump(() => session.Last(session.Positions, "1002EUR/USD") != null);
                // A sell shows as a negative quantity, so selling 10000 gives -10000.
                Assert.Equal(-10000, session.Last(session.Positions, "1002EUR/USD")["quantity"]);

                FilledOrder(session, session.Place("1002", "EUR/USD", OrderAction.Buy, "Market", 5000));
                // Buying 5000 against -10000 nets to -5000 in the same position instead of opening
                // a second one.
                session.Pump(() => (int)session.Last(session.Positions, "1002EUR/USD")["quantity"] == -5000);
                Assert.Equal(new[] { "1002EUR/USD" }, session.Positions.Select(p => p.Id).Distinct());
                Assert.DoesNotContain(session.Orders, record => (string)record["account"] == "1001");
            }
        }

        [Fact]
        public void AWaitingStopOrderOnAnUnsubscribedSymbolIsCancelledOnce()
        {
            using (var session = new PluginSession())
            {
                // A buy stop at 200.0 on USD/JPY, a symbol the test never subscribed, so the order
                // is expected to wait unfilled.
                string id = session.Place("1001", "USD/JPY", OrderAction.Buy, "Stop", 1000, 200.0).Substring(3);
                session.Pump(() => session.Last(session.Orders, id) != null);
                Assert.Equal(200.0, session.Last(session.Orders, id)["stop-price"]);

                var cancel = new ApplicationSideRecordData { Id = id };
                Assert.Equal("ok " + id, session.Request(handler => session.Plugin.CancelOrder(cancel, handler)));
                session.Pump(() => OrderState.Canceled.Equals(session.Last(session.Orders, id)["state"]));
                // The same cancel, sent again once the order is Canceled, is refused with the
                // order id in the text.
                Assert.Equal("Order already in final state " + id, session.Request(handler => session.Plugin.CancelOrder(cancel, handler)));
                Assert.DoesNotContain(session.Executions, e => (string)e["order"] == id);
            }
        }

        [Fact]
        public void BadRequestsAreAnsweredWithTheirErrors()
        {
            using (var session = new PluginSession())
            {
                // These three fail before any order exists: an unknown symbol, 1500 (not a
                // multiple of 1000), and closing a trade that is not open.
                Assert.Equal("Invalid symbol: XYZ", session.Place("1001", "XYZ", OrderAction.Buy, "Market", 1000));
                Assert.Equal("The amount must be a positive multiple of 1000", session.Place("1001", "EUR/USD", OrderAction.Buy, "Market", 1500));
                // The position id 1001999 is the account 1001 followed by 999, and the refusal
                // names only 999.
                Assert.Equal("No trade to close: 999", session.Place("1001", "EUR/USD", OrderAction.Sell, "Market", 1000, positionId: "1001999"));

                // A buy limit at 0.5, placed so the replace below has an order to change.
                string id = session.Place("1001", "EUR/USD", OrderAction.Buy, "Limit", 1000, 0.5).Substring(3);
                ApplicationSideRecordData change = Order(id, "1001", OrderAction.Buy, "Limit", 500);
                change["limit-price"] = 0.6;
                // 500 is not a multiple of 1000, and the error quotes the 1000.
                Assert.Equal("Quantity fraction size violated: 1000", session.Request(handler => session.Plugin.ReplaceOrder(change, handler)));
                var cancel = new ApplicationSideRecordData { Id = "1001999" };
                // Unlike the close above, the cancel error quotes the whole id, 1001999.
                Assert.Equal("Can't find order 1001999", session.Request(handler => session.Plugin.CancelOrder(cancel, handler)));
            }
        }

        [Fact]
        public void QuotesComeAfterSubscribingAndStopAfterUnsubscribing()
        {
            using (var session = new PluginSession())
            {
                // XYZ is unknown, so only the EUR/USD subscription may produce quotes.
                session.Plugin.SubscribeQuote("XYZ");
                session.Plugin.SubscribeQuote("EUR/USD");
                session.Pump(() => session.Quotes.Count >= 3);
                Assert.All(session.Quotes, quote => Assert.Equal("EUR/USD", quote.Id));

                session.Plugin.UnsubscribeQuote("EUR/USD");
                // The first 50 ms let any quote already on its way arrive. After that the count
                // must not change for 500 ms.
                session.Run(50);
                int count = session.Quotes.Count;
                session.Run(500);
                Assert.Equal(count, session.Quotes.Count);
            }
        }

        [Fact]
        public void SymbolInfoComesForKnownSymbolsAndAnUnknownOneIsInvalid()
        {
            using (var session = new PluginSession())
            {
                // Lowercase input is accepted, and the reports are expected in subscription order,
                // which the indexes below rely on.
                session.Plugin.SubscribeSymbol("eur/usd");
                session.Plugin.SubscribeSymbol("SPX500");
                session.Plugin.SubscribeSymbol("XYZ");
                session.Pump(() => session.Symbols.Count == 3);

                SymbolData euro = session.Symbols[0], index = session.Symbols[1];
                Assert.True(euro.Valid);
                Assert.Equal(new object[] { 1, 100000, 1.0, SymbolType.Forex }, new object[] { euro.MinMovement, euro.PriceScale, euro.PointValue, euro.Type });
                Assert.Equal(new object[] { 10, SymbolType.Index }, new object[] { index.PriceScale, index.Type });
                Assert.False(session.Symbols[2].Valid);
                // MapSymbolFrom turns the lowercase input into EUR/USD and gives an empty string,
                // not null, for an unknown symbol.
                Assert.Equal("EUR/USD", session.Plugin.MapSymbolFrom(new TestUserInput { OriginalUserInput = "eur/usd" }));
                Assert.Equal("", session.Plugin.MapSymbolFrom(new TestUserInput { OriginalUserInput = "XYZ" }));
            }
        }

        [Fact]
        public void TheTicketOffersTheAccountsActionsTypesAndExpiriesOfTheChosenAccountAndType()
        {
            using (var session = new PluginSession())
            {
                DomainsAndReadonly hedging = session.Plugin.GetDomains(Order(null, "1001", null, "Market", 1000), true);
                Assert.Equal("1001 1002", Domain(hedging, "account"));
                // CloseAll is offered only on the hedging account; the netting ticket below lists
                // just Buy and Sell.
                Assert.Equal("Undefined Buy Sell CloseAll", Domain(hedging, "action"));
                Assert.Equal("Market Limit Stop", Domain(hedging, "type"));
                Assert.Equal("Undefined DayOrder GoodTillCancel ImmediateOrCancel", Domain(hedging, "expiry"));
                // A market order has neither price editable.
                Assert.True(hedging.GetReadonly("limit-price") && hedging.GetReadonly("stop-price"));

                DomainsAndReadonly netting = session.Plugin.GetDomains(Order(null, "1002", null, "Limit", 1000), true);
                Assert.Equal("Undefined Buy Sell", Domain(netting, "action"));
                Assert.Equal("Undefined DayOrder", Domain(netting, "expiry"));
                Assert.False(netting.GetReadonly("limit-price"));
                Assert.True(netting.GetReadonly("stop-price") && netting.GetReadonly("position-id"));

                // false asks for the ticket of an existing order, and there the account is
                // read-only.
                Assert.True(session.Plugin.GetDomains(Order("1001102", "1001", OrderAction.Buy, "Limit", 1000), false).GetReadonly("account"));
            }
        }

        [Fact]
        public void ASellTicketOnTheHedgingAccountOffersItsLongPositions()
        {
            using (var session = new PluginSession())
            {
                // One filled buy gives the hedging account one long position, whose id is read
                // from that order's position-id.
                string position = (string)session.Last(session.Orders, FilledOrder(session, session.Place("1001", "EUR/USD", OrderAction.Buy, "Market", 1000)))["position-id"];

                DomainsAndReadonly sell = session.Plugin.GetDomains(Order(null, "1001", OrderAction.Sell, "Market", 1000), true);
                // With one long position, the domain is exactly that position's id.
                Assert.Equal(position, Domain(sell, "position-id"));
                Assert.False(sell.GetReadonly("position-id"));
                // A limit or stop on a position closes all of it; an opening one takes its quantity.
                Assert.True(session.Plugin.GetDomains(Order(null, "1001", OrderAction.Sell, "Limit", 1000), true).GetReadonly("quantity"));
                Assert.False(session.Plugin.GetDomains(Order(null, "1001", OrderAction.Buy, "Limit", 1000), true).GetReadonly("quantity"));
                // An action chosen before the type
                Assert.False(session.Plugin.GetDomains(Order(null, "1001", OrderAction.Sell, null, 1000), true).GetReadonly("quantity"));
                // BuyToCover has no short position to offer. The domain exists but is empty, so
                // Domain gives an empty string rather than null.
                Assert.Equal("", Domain(session.Plugin.GetDomains(Order(null, "1001", OrderAction.BuyToCover, "Market", 1000), true), "position-id"));
            }
        }

        [Fact]
        public void TheConnectionSettingsPageKeepsCompleteSettingsOnly()
        {
            using (var session = new PluginSession())
            {
                // Complete settings are accepted and written back as key and quoted value; the
                // order of the pairs is not checked.
                Assert.Equal(DialogResult.OK, Apply(session.Host, "Login=\"demo\" Password=\"pw\" CurrentConnection=\"Real\"", out string value));
                Assert.Contains("Login=\"demo\"", value);
                Assert.Contains("Password=\"pw\"", value);
                Assert.Contains("CurrentConnection=\"Real\"", value);
                // With only a login the page refuses, giving Cancel.
                Assert.Equal(DialogResult.Cancel, Apply(session.Host, "Login=\"demo\"", out value));
            }
        }

        /// <summary>
        /// Shows the settings page, presses its accept button in code, and returns the result
        /// together with the settings the page now holds.
        /// </summary>
        static DialogResult Apply(global::ManagedPluginHost.ManagedPluginHost host, string settings, out string value)
        {
            using (ConnectionSettingsPropertyPageHost dialog = host.CreateConnectionSettingsPropertyPage(settings))
            {
                // PerformClick raises a click only for a button that can be selected, which a form
                // that has never been shown does not allow.
                dialog.Show();
                ((Button)dialog.AcceptButton).PerformClick();
                value = dialog.Value();
                return dialog.DialogResult;
            }
        }

        static string FilledOrder(PluginSession session, string placed)
        {
            Assert.StartsWith("ok ", placed);
            string id = placed.Substring(3);
            // The test waits for both an execution for the order and an order report in the Filled
            // state.
            session.Pump(() => session.Executions.Any(e => (string)e["order"] == id) && OrderState.Filled.Equals(session.Last(session.Orders, id)["state"]));
            return id;
        }

        /// <summary>
        /// Always uses EUR/USD. The id is set only when one is given, so a null id makes a
        /// new-order record.
        /// </summary>
        static ApplicationSideRecordData Order(string id, string account, OrderAction? action, string type, int quantity)
        {
            var order = new ApplicationSideRecordData();
            if (id != null)
                order.Id = id;
            order["account"] = account;
            order["symbol"] = "EUR/USD";
            order["action"] = action;
            order["type"] = type;
            order["quantity"] = quantity;
            return order;
        }

        /// <summary>
        /// Gives null when the ticket has no domain for the field, an empty string when the domain
        /// has no values, and otherwise the values joined by spaces.
        /// </summary>
        static string Domain(DomainsAndReadonly domains, string field)
        {
            return domains.HasDomain(field) ? string.Join(" ", domains.GetDomain(field)) : null;
        }
    }
}
