/*
 * Bridges a host trading platform and the GF API client: host requests for symbols, quotes and
 * market depth are run on the GF client's thread, and GF price ticks, depth changes and lookup
 * results are turned into host data objects and sent back. Connect has to run first, because it
 * creates the client, its runner and four controllers, then starts the login; when login completes
 * every controller sends its history and then subscribes to updates. Two dictionaries keyed by
 * symbol hold the live price and depth subscriptions and decide which incoming events reach the
 * host, and a third matches lookup results to their requests. Order placement, replacement and
 * cancellation are passed to the order controller.
 */
using GF.Api;
using GF.Api.Connection;
using GF.Api.Contracts;
using GF.Api.Contracts.Lookup;
using GF.Api.Contracts.Lookup.Request;
using GF.Api.Impl;
using GF.Api.Subscriptions.Doms;
using GF.Api.Subscriptions.Price;
using GF.Api.Threading;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GartaVia
{
    [Plugin(
        SupportOfMMSShouldBeEnabled = true,
        AreOrderIDsPermanent = true,
        DataStreamingSupported = true,
        EntitlementBit = "TRIGR"
    )]
    [SupportedSymbolTypes(
        SymbolType.Stock,
        SymbolType.FutureOption,
        SymbolType.Index,
        SymbolType.Future,
        SymbolType.Forex,
        SymbolType.MutualFund,
        SymbolType.Spread,
        SymbolType.Index,
        SymbolType.Forex,
        SymbolType.FutureSpot,
        SymbolType.InterestRate,
        SymbolType.FuturesContinuous
    )]
    [Dependency("Core", "11.6.0.0")]
    public sealed class WelveNiaPlugin : IPlugin
    {
        /// <summary>
        /// Set in OnHostAttach and cleared in OnHostDetach; the handlers below use it without a
        /// check, so they rely on being called between those two.
        /// </summary>
        private IPluginHost m_pluginHost;
        /// <summary>
        /// Null until Connect passes validation; Disconnect and UpdateControls test for null, while
        /// the host subscription handlers expect the client to exist already.
        /// </summary>
        private IGFClient m_gfClient;
        /// <summary>
        /// Started right after the client is created and stopped in Disconnect only after the
        /// disconnect call has run on the client thread.
        /// </summary>
        private GFClientRunner m_runner;

        /// <summary>
        /// All four controllers are rebuilt on each Connect and share the same host and client.
        /// </summary>
        private AccountConroller m_accountController;
        private OrderController m_orderController;
        private PositionController m_positionController;
        private ExecutionController m_executionController;

        /// <summary>
        /// Key is the host symbol string; OnQuoteUpdate drops any tick whose symbol has no entry
        /// here.
        /// </summary>
        private Dictionary<string, IPriceSubscription> m_quotesSubscriptions = new Dictionary<string, IPriceSubscription>();
        /// <summary>
        /// Same rule as the quote map: OnDomChanged forwards depth only for symbols with an entry.
        /// </summary>
        private Dictionary<string, IDomSubscription> m_domSubscriptions = new Dictionary<string, IDomSubscription>();
        /// <summary>
        /// Lazy iterator that reads the fields on every pass, in the fixed order account, order,
        /// position, execution; before PrepareControllers it yields four nulls.
        /// </summary>
        private IEnumerable<BaseController> Controllers
        {
            get
            {
                yield return m_accountController;
                yield return m_orderController;
                yield return m_positionController;
                yield return m_executionController;
            }
        }
        /// <summary>
        /// Lets a lookup result be traced back to the symbol text that was requested.
        /// </summary>
        private Dictionary<SymbolLookupRequestID, SymbolLookupRequest> m_symSubscribtions =
            new Dictionary<SymbolLookupRequestID, SymbolLookupRequest>();

        /// <summary>
        /// Only the host is stored here; the GF client does not exist yet, so the handlers wired up
        /// here cannot be served until Connect has run.
        /// </summary>
        public void OnHostAttach(IPluginHost Host)
        {
            m_pluginHost = Host;

            // Logs go to a fixed folder under the user's temp directory.
            m_pluginHost.SetCustomLogsDirectory(Path.Combine(
                Path.GetTempPath(), "GF_eSignal_Plugin"
            ));

            m_pluginHost.SymbolSubscribed += OnSymbolSubscribed;
            m_pluginHost.SymbolUnsubscribed += OnSymbolUnsubscribed;

            m_pluginHost.SymbolQuoteSubscribed += OnSymbolQuoteSubscribed;
            m_pluginHost.SymbolQuoteUnsubscribed += OnSymbolQuoteUnsubscribed;

            m_pluginHost.SymbolMarketDepthSubscribed += OnSymbolMarketDepthSubscribed;
            m_pluginHost.SymbolMarketDepthUnsubscribed += OnSymbolMarketDepthUnsubscribed;
        }

        public void OnHostDetach()
        {
            m_pluginHost = null;
        }

        /// <summary>
        /// Has to run after PrepareGainApi so that each controller gets the newly created client
        /// instead of null or the previous one.
        /// </summary>
        private void PrepareControllers()
        {
            m_accountController = new AccountConroller(m_pluginHost, m_gfClient);
            m_orderController = new OrderController(m_pluginHost, m_gfClient);
            m_positionController = new PositionController(m_pluginHost, m_gfClient);
            m_executionController = new ExecutionController(m_pluginHost, m_gfClient);
        }

        /// <summary>
        /// Each call creates a new client and runner, and all GF event handlers are attached to
        /// that new client.
        /// </summary>
        private void PrepareGainApi()
        {
            m_gfClient = GFApi.CreateClient();

            m_runner = new GFClientRunner(m_gfClient);
            m_runner.Start();

            m_gfClient.Connection.Aggregate.LoginCompleted += OnLoginCompleted;
            m_gfClient.Connection.Aggregate.LoginFailed += LoginFailed;
            // Only disconnects the user did not request are reported; a requested disconnect goes
            // through Disconnect, which already sends the Disconnected state itself.
            m_gfClient.Connection.Aggregate.Disconnected += (client, e) =>
            {
                if (e.Reason != DisconnectionReason.UserRequested)
                {
                    m_pluginHost.SendMessage(e.Message);
                    m_pluginHost.SendConnectionState(ConnectionState.Disconnected);
                }
            };
            // Only the exception message reaches the host.
            m_gfClient.Logging.ErrorOccurred += (client, e) =>
            {
                m_pluginHost.SendMessage(e.Exception.Message);
            };

            m_gfClient.Subscriptions.Price.PriceTick += OnQuoteUpdate;
            m_gfClient.Subscriptions.Dom.DomChanged += OnDomChanged;

            m_gfClient.Contracts.Lookup.SymbolLookupReceived += SymbolLookupReceived;
        }

        /// <summary>
        /// Every controller gets its history request before any controller subscribes to updates,
        /// because the two loops run one after the other.
        /// </summary>
        private void OnLoginCompleted(IGFClient client, LoginCompleteEventArgs e)
        {
            m_pluginHost.SendConnectionState(ConnectionState.Connected);

            foreach(var controller in Controllers)
            {
                controller.SendHistoryAsync();
            }
            foreach (var controller in Controllers)
            {
                controller.SubscribeToUpdates();
            }
        }

        /// <summary>
        /// Order: report Connecting, validate, build client and controllers, then queue the login;
        /// the outcome arrives later through OnLoginCompleted or LoginFailed.
        /// </summary>
        public void Connect(MiroZa.quaviRel.Trading.ConnectionSettings ConnectionSettings)
        {
            m_pluginHost.SendConnectionState(ConnectionState.Connecting);

            // The left-hand name is the parameter and the right-hand one is the type; if the
            // object is of another type the cast yields null.
            var settings = ConnectionSettings as ConnectionSettings;
            // Invalid settings end the attempt before any client is created, so m_gfClient keeps
            // its previous value.
            if (!settings.IsValid)
            {
                m_pluginHost.SendMessage("Invalid connection settings");
                m_pluginHost.SendConnectionState(ConnectionState.Disconnected);

                return;
            }

            PrepareGainApi();
            PrepareControllers();

            // The context carries the login, password, port and server from the settings and
            // forces the login.
            var ctx = new ConnectionContextBuilder()
                .WithUserName(settings.Login)
                .WithPassword(settings.Password)
                .WithPort(settings.Port)
                .WithHost(settings.Server)
                .WithUUID("00000000-0000-0000-0000-000000000000")
                .WithForceLogin(true)
                .Build();

            // BeginInvoke queues the connect on the client's thread and returns at once, so
            // Connect does not wait for the login.
            m_gfClient.Threading.BeginInvoke(delegate
            {
                m_gfClient.Connection.Aggregate.Connect(ctx);
            });
        }

        /// <summary>
        /// Each known reason gets its own message, unknown reasons get a generic one, and every
        /// path ends by reporting Disconnected.
        /// </summary>
        private void LoginFailed(IGFClient client, LoginFailedEventArgs args)
        {
            switch (args.FailReason)
            {
                case GF.Api.Values.Users.FailReason.InvalidUserOrPassword:
                    m_pluginHost.SendMessage("Invalid user or password");
                    break;

                case GF.Api.Values.Users.FailReason.AlreadyLoggedIn:
                    m_pluginHost.SendMessage("User already connected");
                    break;

                case GF.Api.Values.Users.FailReason.InvalidClientVersion:
                    m_pluginHost.SendMessage("Invalid client version");
                    break;

                case GF.Api.Values.Users.FailReason.SoftwareIsNotPermitted:
                    m_pluginHost.SendMessage("Software not permitted");
                    break;

                case GF.Api.Values.Users.FailReason.PasswordExpired:
                    m_pluginHost.SendMessage("Password expired");
                    break;

                default:
                    m_pluginHost.SendMessage("Login failed");
                    break;
            }

            m_pluginHost.SendConnectionState(ConnectionState.Disconnected);
        }

        /// <summary>
        /// Invoke waits until the disconnect has run on the client thread before the runner is
        /// stopped; the host is told Disconnected even when no client was ever created.
        /// </summary>
        public void Disconnect()
        {
            if(m_gfClient != null)
            {
                m_gfClient.Threading.Invoke(delegate
                {
                    m_gfClient.Connection.Aggregate.Disconnect();
                });
                m_runner.Stop();
            }
            m_pluginHost.SendConnectionState(ConnectionState.Disconnected);
        }

        /// <summary>
        /// The order controller is created in Connect, so order calls need Connect to have run.
        /// </summary>
        public void PlaceOrder(OrderData order, IMethodRequest request)
        {
            m_orderController.PlaceOrderAsync(order, request);
        }

        public void ReplaceOrder(OrderData order, IMethodRequest request)
        {
            m_orderController.ReplaceOrderAsync(order, request);
        }

        public void CancelOrder(string orderId, IMethodRequest request)
        {
            m_orderController.CancelOrderAsync(orderId, request);
        }

        /// <summary>
        /// The first four entries map onto the host's standard order types, and the rest are
        /// offered under display names; each wraps the matching GF order type.
        /// </summary>
        public OrderTypeDeclaration[] GetSupportedOrderTypes()
        {
            return new OrderTypeDeclaration[] {
                new OrderTypeDeclaration(StandardOrderType.Market, new OrderType(GF.Api.Values.Orders.OrderType.Market)),
                new OrderTypeDeclaration(StandardOrderType.Limit, new OrderType(GF.Api.Values.Orders.OrderType.Limit)),
                new OrderTypeDeclaration(StandardOrderType.Stop, new OrderType(GF.Api.Values.Orders.OrderType.Stop)),
                new OrderTypeDeclaration(StandardOrderType.StopLimit, new OrderType(GF.Api.Values.Orders.OrderType.StopLimit)),
                new OrderTypeDeclaration("Market If Touched", new OrderType(GF.Api.Values.Orders.OrderType.MarketIfTouched)),
                new OrderTypeDeclaration("Market To Limit",   new OrderType(GF.Api.Values.Orders.OrderType.MarketToLimit)),
                new OrderTypeDeclaration("Market On Open",    new OrderType(GF.Api.Values.Orders.OrderType.MarketOnOpen)),
                new OrderTypeDeclaration("Market On Close",   new OrderType(GF.Api.Values.Orders.OrderType.MarketOnClose)),
                new OrderTypeDeclaration("Market On PitOpen", new OrderType(GF.Api.Values.Orders.OrderType.MarketOnPitOpen)),
                new OrderTypeDeclaration("Market On PitClose", new OrderType(GF.Api.Values.Orders.OrderType.MarketOnPitClose)),
                new OrderTypeDeclaration("Trailing Stop-Loss", new OrderType(GF.Api.Values.Orders.OrderType.TrailStopLoss)),
                new OrderTypeDeclaration("Trailing Stop-Limit", new OrderType(GF.Api.Values.Orders.OrderType.TrailStopLimit))
            };
        }

        public void UpdateControls(IOrderTicket orderTicket)
        {
            // The type list comes from GetSupportedOrderTypes, so an entry added there also shows
            // up on the ticket.
            orderTicket.Type.Domain = GetSupportedOrderTypes().Select(t => t.UserType).ToArray();
            orderTicket.Action.Domain = new[] { OrderAction.Buy, OrderAction.Sell };
            // Before Connect the account list is empty; afterwards it is the Spec of each account
            // the client knows.
            orderTicket.Account.Domain = m_gfClient == null ? new string[0]
                : m_gfClient.Accounts.Get().Select(a => a.Spec).ToArray();

            // A replace changes only the quantity and the prices.
            bool replacing = orderTicket.Mode == OrderTicketMode.ReplaceOrder;
            orderTicket.Account.IsReadonly = replacing;
            orderTicket.Action.IsReadonly = replacing;
            orderTicket.Type.IsReadonly = replacing;

            // The as-cast gives null when the value is not a GF order type, so both flags are
            // false and both price fields become read-only. Examples: Market locks both prices,
            // StopLimit and TrailStopLimit unlock both, TrailStopLoss and MarketIfTouched unlock
            // only the stop price.
            var type = orderTicket.Type.Value.Value as GF.Api.Values.Orders.OrderType?;
            bool usesLimit = type == GF.Api.Values.Orders.OrderType.Limit || type == GF.Api.Values.Orders.OrderType.StopLimit
                || type == GF.Api.Values.Orders.OrderType.TrailStopLimit;
            bool usesStop = type == GF.Api.Values.Orders.OrderType.Stop || type == GF.Api.Values.Orders.OrderType.StopLimit
                || type == GF.Api.Values.Orders.OrderType.MarketIfTouched || type == GF.Api.Values.Orders.OrderType.TrailStopLoss
                || type == GF.Api.Values.Orders.OrderType.TrailStopLimit;
            if (orderTicket.LimitPrice != null)
                orderTicket.LimitPrice.IsReadonly = !usesLimit;
            if (orderTicket.StopPrice != null)
                orderTicket.StopPrice.IsReadonly = !usesStop;
        }

        /// <summary>
        /// Only stock symbols are mapped, with all spaces removed, so "AB C" becomes "ABC"; any
        /// other type, or a null VelleMexSymbol, gives an empty string.
        /// </summary>
        public string MapSymbolFrom(IInputSymbol symbol)
        {
            if (symbol.VelleMexSymbol == null)
                return string.Empty;

            if (symbol.VelleMexSymbol.Type == SymbolType.Stock)
            {
                return symbol.Symbol.Replace(" ", "");
            }

            return string.Empty;
        }

        public IConnectionSettingsPage CreateConnectionSettingsPage()
        {
            return new ConnectionSettingsForm();
        }

        public ISymbolLookupPage CreateSymbolLookupPage()
        {
            return new SymbolLookupForm(m_gfClient);
        }

        /// <summary>
        /// Builds the host's SymbolData for a GF contract, working out MinMovement and PriceScale
        /// from the tick size.
        /// </summary>
        private void SendSymbol(IContract contract)
        {
            // Rounds to the nearest integer with exact halves rounded down: 2.6 gives 3, 2.5 gives
            // 2.
            Func<double, double> frnd = (f) =>
            {
                double fr = Math.Floor(f);
                double diff = f - fr;
                if (diff > 0.5)
                    ++fr;
                else if (diff < -0.5)
                    --fr;
                return fr;
            };

            // Counts as an integer when within 1e-10 of its rounded value, which absorbs
            // floating-point error from Log10.
            Func<double, bool> isInteger = (value) =>
                Math.Abs(value - frnd(value)) < 1e-10;

            // True when tickSize / 25 is a power of ten. Example: 0.25 / 25 = 0.01, Log10 = -2,
            // true; 0.01 / 25 = 0.0004, Log10 ≈ -3.398, false.
            Func<double, bool> isCommonTick = (tickSize) => isInteger(
               Math.Log10(tickSize / 25.0));

            var symData = new SymbolData(contract.Symbol)
            {
                 Valid = true,
                Description = contract.Description,
                Type = Hepler.eSignalSymbolType(contract),
                PriceType = SymbolPriceType.Decimal,
                Exchange = contract.Exchange.Name,
                BaseCurrency = contract.Currency.Name,
                PointValue = contract.ContractSize
            };

            // Ticks of the form 25 × 10^n get MinMovement 25 with a power-of-ten scale: with
            // PriceFormat 2 the scale is 100, and 25 / 100 equals a tick of 0.25.
            if(isCommonTick(contract.TickSize))
            {
                symData.MinMovement = 25;
                symData.PriceScale = (int)(Math.Pow(10, contract.PriceFormat));
            }
            else
            {
                // Adding 0.5 before the int cast rounds to the nearest integer: tick 0.01 gives
                // 100.5, so 100; tick 0.03125 gives 32.5, so 32.
                symData.MinMovement = 1;
                symData.PriceScale = (int)(1.0 / contract.TickSize + 0.5);
            }

            m_pluginHost.SendSymbol(contract.Symbol, symData);
        }

        /// <summary>
        /// Results for request ids not in the map are ignored.
        /// </summary>
        private void SymbolLookupReceived(IGFClient client, SymbolLookupEventArgs e)
        {
            if (!m_symSubscribtions.ContainsKey(e.RequestID))
                return;

            var requestSymbol = m_symSubscribtions[e.RequestID].Symbol.Text;

            // A result is accepted only if it holds exactly one contract whose symbol matches the
            // request exactly; zero results, several results or a different symbol all send an
            // invalid SymbolData so the host still gets an answer for that symbol.
            if (e.Contracts.Count == 1 && e.Contracts.First().Symbol == requestSymbol)
            {
                var contract = e.Contracts.First();
                SendSymbol(contract);
            }
            else
            {
                SymbolData symData = new SymbolData(requestSymbol)
                {
                    Valid = false
                };
                m_pluginHost.SendSymbol(requestSymbol, symData);
            }
        }

        /// <summary>
        /// Runs on the client thread and does nothing while disconnected. A contract the client
        /// already knows is sent at once; otherwise an exact-match lookup for one result is
        /// started, and its id is stored so SymbolLookupReceived can answer the host.
        /// </summary>
        private void OnSymbolSubscribed(string symbolId)
        {
            m_gfClient.Threading.Invoke(delegate
            {
                if (!m_gfClient.Connection.Aggregate.IsConnected)
                    return;

                var contract = m_gfClient.Contracts.Get(symbolId);

                if(contract != null)
                {
                    SendSymbol(contract);
                }
                else
                {
                    var request = new SymbolLookupRequestBuilder()
                      .WithResultCount(1)
                      .WithSymbol(symbolId, GF.Api.Values.Contracts.Lookup.TextSearchMode.Equal)
                      .Build();

                       var requestId = m_gfClient.Contracts.Lookup.ByCriteria(request);
                       m_symSubscribtions[requestId] = request;
                }
            });
        }

        private void OnSymbolUnsubscribed(string symbolId)
        {
        }

        /// <summary>
        /// Raised by the GF client; the tick is forwarded only for symbols with a quote
        /// subscription while the connection is up, and its last, bid, ask, high and low fields are
        /// copied into QuoteData.
        /// </summary>
        private void OnQuoteUpdate(IGFClient client, GF.Api.Contracts.PriceChangedEventArgs e)
        {
            if (!m_quotesSubscriptions.ContainsKey(e.Contract.Symbol) || !m_gfClient.Connection.Aggregate.IsConnected)
                return;

            var quote_data = new QuoteData(e.Contract.Symbol)
            {
                TradePrice = e.Price.LastPrice,
                TradeSize = e.Price.LastVol,
                AskPrice = e.Price.AskPrice,
                AskSize = e.Price.AskVol,
                BidPrice = e.Price.BidPrice,
                BidSize = e.Price.BidVol,
                High = e.Price.HighPrice,
                Low = e.Price.LowPrice,
            };

            m_pluginHost.SendQuote(quote_data);
        }

        /// <summary>
        /// Sends the contract's whole current depth book on each change, not only the levels that
        /// changed.
        /// </summary>
        private void OnDomChanged(IGFClient client, DomChangedEventArgs e)
        {
            if (!m_gfClient.Connection.Aggregate.IsConnected
                || !m_domSubscriptions.ContainsKey(e.Contract.Symbol))
                return;

            var dom = e.Contract.DOM;

            MarketDepthData marketDepthData = new MarketDepthData(e.Contract.Symbol);
            List<MarketDepthData.Entry> asks = new List<MarketDepthData.Entry>();
            // Price and size lists are read in step by index, so each size list must be at least
            // as long as its price list; sizes are cast to int.
            for (int i = 0; i < dom.AskLevels.Count; ++i)
                asks.Add(new MarketDepthData.Entry()
                {
                    Price = dom.AskLevels[i],
                    Size = (int)dom.AskSizes[i]
                });
            marketDepthData.Asks = asks.ToArray();

            List<MarketDepthData.Entry> bids = new List<MarketDepthData.Entry>();
            for (int i = 0; i < dom.BidLevels.Count; ++i)
                bids.Add(new MarketDepthData.Entry()
                {
                    Price = dom.BidLevels[i],
                    Size = (int)dom.BidSizes[i]
                });
            marketDepthData.Bids = bids.ToArray();

            m_pluginHost.SendMarketDepth(marketDepthData);
        }

        /// <summary>
        /// If the client does not know the contract yet, nothing is subscribed and no lookup is
        /// started.
        /// </summary>
        private void OnSymbolQuoteSubscribed(string symbolId)
        {
            m_gfClient.Threading.Invoke(delegate
            {
                if (!m_gfClient.Connection.Aggregate.IsConnected)
                    return;

                var contract = m_gfClient.Contracts.Get(symbolId);
                if (contract == null)
                    return;

                // Subscribing twice to the same symbol replaces the stored entry with the new
                // subscription.
                m_quotesSubscriptions[symbolId] = m_gfClient.Subscriptions.Price.Subscribe(contract.ID);
            });
        }

        /// <summary>
        /// While disconnected the entry is left in place; once connected, the subscription is
        /// cancelled before it is removed from the map.
        /// </summary>
        private void OnSymbolQuoteUnsubscribed(string symbolId)
        {
            m_gfClient.Threading.Invoke(delegate
            {
                if (!m_gfClient.Connection.Aggregate.IsConnected
                    || !m_quotesSubscriptions.ContainsKey(symbolId))
                    return;

                m_quotesSubscriptions[symbolId].Unsubscribe();
                m_quotesSubscriptions.Remove(symbolId);
            });
        }

        private void OnSymbolMarketDepthSubscribed(string symbolId)
        {
            m_gfClient.Threading.Invoke(delegate
            {
                if (!m_gfClient.Connection.Aggregate.IsConnected)
                    return;

                var contract = m_gfClient.Contracts.Get(symbolId);
                if (contract == null)
                    return;

                m_domSubscriptions[symbolId] = m_gfClient.Subscriptions.Dom.Subscribe(contract.ID);
            });
        }

        /// <summary>
        /// Same steps as the quote unsubscribe, applied to the depth subscriptions.
        /// </summary>
        private void OnSymbolMarketDepthUnsubscribed(string symbolId)
        {
            m_gfClient.Threading.Invoke(delegate
            {
                if (!m_gfClient.Connection.Aggregate.IsConnected)
                    return;
                if (!m_domSubscriptions.ContainsKey(symbolId))
                    return;

                m_domSubscriptions[symbolId].Unsubscribe();
                m_domSubscriptions.Remove(symbolId);
            });
        }
    }
}
