/*
 * Connects the broker's REST service to the host's trading interface. After the host attaches, the
 * plugin subscribes to symbol events. Connect checks the stored token's expiry, validates it by
 * fetching the user profile, pushes balances, orders and positions to the host, and then starts an
 * AutoRefreshController that is given this instance. The order methods raise the controller's
 * isOrderQueued flag around each broker call and clear it on every exit path. They dereference
 * refreshController, so they need a successful Connect first. Shared state is the connection
 * settings, the user profile, the refresh controller and the last batch of positions sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;
using MiroZa.quaviRel.Trading.Internals;
using Norbefen.ESignal.Plugin.Controllers;
using Norbefen.ESignal.Plugin.Common;
using Norbefen.ESignal.Plugin.Extensions;
using Norbefen.ESignal.Plugin.Models;
using Norbefen.ESignal.Plugin.Exceptions;

namespace Norbefen.ESignal.Plugin
{
    /// <summary>
    /// Tells the host that there is no data streaming, that order IDs persist and that only stock
    /// and CFD symbols are supported.
    /// </summary>
    [PluginAttribute(EntitlementBit = "TRI_TRADR", DataStreamingSupported = false,
   SupportOfMMSShouldBeEnabled = true, AreOrderIDsPermanent = true)]
    [DependencyAttribute("Core", "11.6.0.0")]
    [SupportedSymbolTypesAttribute(SymbolType.Stock, SymbolType.CFD)]
    public sealed class NorbefenPlugin : IPlugin
    {
        #region private
        /// <summary>
        /// Set by Connect, loadInitialData and the UserProfile setter. UpdateControls reads it to
        /// build the account list.
        /// </summary>
        NorbefenUserProfile userTradingProfile = null;
        /// <summary>
        /// Set on each Connect and passed to every controller call. It is also exposed through
        /// ConnectionSettings.
        /// </summary>
        private NorbefenConnectionSettings currentConnSettings = null;
        /// <summary>
        /// Created only at the end of a successful Connect. Disconnect and OnHostDetach drop it.
        /// </summary>
        private AutoRefreshController refreshController = null;
        /// <summary>
        /// The last positions sent to the host, kept so sendPositionsToApp can spot the ones that
        /// disappeared. It stays null until the first batch arrives.
        /// </summary>
        private List<NorbefenPosition> positions = null;
        #endregion


        #region variables

        /// <summary>
        /// Assigned in OnHostAttach and cleared in OnHostDetach. Only SendMessage checks it for
        /// null.
        /// </summary>
        private IPluginHost PluginHost
        {
            get;
            set;
        }

        #endregion variables

        #region interface IPlugin

        /// <summary>
        /// Notifies the plugin that it has been loaded and attached to the host.
        /// </summary>
        /// <param name="Host">Host object. The host is used for all subsequent communication with the plugin.</param>
        public void OnHostAttach(IPluginHost Host)
        {
            // ServicePointManager is process-wide, so this limit of 10 concurrent connections per
            // host applies to every HTTP request in the process, not only to this plugin's.
            ServicePointManager.DefaultConnectionLimit = 10;
            PluginHost = Host;
            SendMessage("Plugin loaded and attached!");

            // custom logs directory
            PluginHost.SetCustomLogsDirectory("norbefen-logs");

            // plugin subscribes on symbols
            PluginHost.SymbolSubscribed += OnSymbolSubscribed;
            PluginHost.SymbolUnsubscribed += OnSymbolUnsubscribed;
            PluginHost.SymbolQuoteSubscribed += OnSymbolQuoteSubscribed;
        }

        /// <summary>
        /// Notifies the plugin that it is going to be detached from the host. This method is always called if <see cref="OnHostAttach()"/> has been called.
        /// </summary>
        /// <remarks>This method is called always regardless of whether or not there were previous calls to <see cref="Connect(ConnectionSettings)"/>.</remarks>
        public void OnHostDetach()
        {
            // Stops the refresh machinery in this order: cancel the pending orders task, raise the
            // queued flag, dispose the timer, then drop the reference.
            if (refreshController != null)
            {
                refreshController.cancelOrdersTask();
                refreshController.isOrderQueued = true;
                refreshController.disposeTimer();
                refreshController = null;
            }
            if (positions != null)
            {
                positions = null;
            }
            refreshController = null;
            userTradingProfile = null;
            currentConnSettings = null;
            PluginHost = null;
        }

        public void Connect(ConnectionSettings connectionSettings)
        {
            try
            {
                // An explicit cast: a different settings type throws InvalidCastException, which
                // the catch below reports as Disconnected. A null value passes the cast and is
                // rejected by the next check.
                currentConnSettings = (NorbefenConnectionSettings)connectionSettings;
                PluginHost.SendConnectionState(ConnectionState.Connecting);

                // Example: IssuedAt 10:00:00 with ExpiresIn 3600 gives an expiry of 11:00:00. At
                // 11:00:01 the comparison is positive and the connection is refused, while at
                // exactly 11:00:00 it is still accepted. IssuedAt must use the same local clock as
                // DateTime.Now.
                if (currentConnSettings == null || string.IsNullOrEmpty(currentConnSettings.AccessToken)
                     || DateTime.Now.CompareTo(currentConnSettings.IssuedAt.AddSeconds(currentConnSettings.ExpiresIn)) > 0)
                {
                    MessageBox.Show("You are not authorized or authorization expired.\n Go to Broker Manager and click on Connection Settings to reauthorize access.", "Norbefen Brokerage Authorization Expired.");
                    PluginHost.SendConnectionState(ConnectionState.Disconnected);
                    return;
                }

                // fetch the user profile
                userTradingProfile = UserController.GetUserProfile(currentConnSettings);

                // if the authorization was revoked simply disconnect and stop automatic requests
                if (userTradingProfile == null || String.IsNullOrEmpty(userTradingProfile.UserID))
                {
                    MessageBox.Show("Your authorization expired or forcibly closed.\n Go to Broker Manager and click on Connection Settings to reauthorize access.", "Norbefen Brokerage Authorization Expired..");
                    PluginHost.SendConnectionState(ConnectionState.Disconnected);
                    return;
                }

                // Connected is sent before the data loads. loadInitialData catches its own
                // exceptions, so a failed load still leaves the plugin connected with the timer
                // running.
                PluginHost.SendConnectionState(ConnectionState.Connected);
                                
                loadInitialData();

                // start the auto refresh process to fetch all the required data
                refreshController = new AutoRefreshController(this);
                refreshController.InitializeTimer();

                // notify eSignal app that all data has been loaded
                PluginHost.EndOfAllHistory();
            }
            catch (Exception exUnhandled)
            {
                // Any failure in the steps above lands here, including the settings cast, and
                // leaves the host Disconnected.
                this.SendMessage("Error occured while connecting " + exUnhandled.StackTrace);
                this.SendMessage("Error occured while connecting " + exUnhandled.Message);
                MessageBox.Show("Exception occured: " + exUnhandled.Message, "Norbefen Brokerage");
                PluginHost.SendConnectionState(ConnectionState.Disconnected);
            }
        }

        public void Disconnect()
        {
            // Only the timer is disposed. The orders task, profile and positions list are kept, so
            // after a reconnect the closure check compares against the previous session's
            // positions.
            if (refreshController != null)
            {
                refreshController.disposeTimer();
            }
            refreshController = null;

            PluginHost.SendConnectionState(ConnectionState.Disconnected);
        }

        public IConnectionSettingsPage CreateConnectionSettingsPage()
        {
            return new AuthorizationForm();
        }

        public ISymbolLookupPage CreateSymbolLookupPage()
        {
            // The page only shows a notice that symbol search isn't supported.
            return new Views.SymbolLookupForm();
        }

        public OrderTypeDeclaration[] GetSupportedOrderTypes()
        {
            // Declares four standard types and three custom ones named Debit, Credit and Even.
            // UpdateControls offers the ticket only the four standard types.
            return new OrderTypeDeclaration[] {
                new OrderTypeDeclaration(StandardOrderType.Market),
                new OrderTypeDeclaration(StandardOrderType.Limit),
                new OrderTypeDeclaration(StandardOrderType.Stop),
                new OrderTypeDeclaration(StandardOrderType.StopLimit),
                new OrderTypeDeclaration("Debit", new OrderType("Debit")),
                new OrderTypeDeclaration("Credit", new OrderType("Credit")),
                new OrderTypeDeclaration("Even", new OrderType("Even"))
            };
        }

        /// <summary>
        /// The same four standard types that UpdateControls puts on the ticket.
        /// </summary>
        private OrderType[] getOrderTypesForTicket()
        {
            return new OrderType[] {
                new OrderType(StandardOrderType.Market),
                new OrderType(StandardOrderType.Limit),
                new OrderType(StandardOrderType.Stop),
                new OrderType(StandardOrderType.StopLimit)
            };
        }

        /// <summary>
        /// Returns an empty string for a null or empty symbol, and also when the broker returns no
        /// quote for the mapped symbol. For example, "AAPL" skips the option conversion and comes
        /// back unchanged only if a quote is found.
        /// </summary>
        public string MapSymbolFrom(IInputSymbol symbol)
        {
            string bslSymbol = string.Empty;
            if (symbol == null || String.IsNullOrEmpty(symbol.Symbol))
            {
                return bslSymbol;
            }

            // for options, convert to the broker's option symbol
            if (System.Text.RegularExpressions.Regex.Match(symbol.Symbol, @"^O:").Success) 
            {
                bslSymbol = PluginHelper.ConvertToNorbefenOptionSymbol(symbol);
            }
            else
            {
                bslSymbol = symbol.Symbol;
            }


            // validate the symbol by fetching its quote
            List<string> parms = new List<string>();
            parms.Add(bslSymbol);
            // The quote request serves as the validity test for the mapped symbol.
            NorbefenQuote quote = MarketDataController.GetQuoteForSymbol(bslSymbol, currentConnSettings);

            if (quote != null)
            {
                if (quote.type == "option")
                {
                    return bslSymbol;
                }


                // otherwise simply return the original symbol
                return bslSymbol;
            }
            else
            {
                // An empty string tells the host the symbol could not be mapped.
                return String.Empty;
            }
        }
        #region Trading

        public void PlaceOrder(MiroZa.quaviRel.Trading.OrderData order, MiroZa.quaviRel.Trading.IMethodRequest request)
        {
            // create the norbefen order data from the input parameters
            try
            {
                // Any OrderData that isn't a PluginOrderData throws InvalidCastException here, and
                // the general catch reports it through request.Failed.
                PluginOrderData pOrderData = (PluginOrderData)order;
                NorbefenOrder tOrder = pOrderData.getDataAsNorbefenData();

                // The flag stays raised for the whole broker call and is cleared on the success
                // path and in both catches.
                refreshController.isOrderQueued = true;
                NorbefenOrder sentOrder = OrderController.CreateOrder(tOrder, currentConnSettings);
                this.SendMessage(" Order with ID: " + sentOrder.Id + " Created successfully!");
                // The host receives the broker's new ID as the request result before the full
                // order data is sent.
                request.Succeeded(Convert.ToString(sentOrder.Id));
                PluginHost.SendOrder(PluginOrderData.getDataAsPluginData(sentOrder));
                refreshController.isOrderQueued = false;
            }
            catch (OrderActionFailedException ex)
            {
                this.SendMessage("Order Action Exception: " + ex.Message);
                this.SendMessage(ex.StackTrace);
                request.Failed("Order Action Exception: " + ex.Message);
                refreshController.isOrderQueued = false;
            }
            catch (Exception ex)
            {
                this.SendMessage("Exception: " + ex.Message);
                this.SendMessage(ex.StackTrace);
                request.Failed(ex.Message);
                refreshController.isOrderQueued = false;
            }
        }

        public void ReplaceOrder(MiroZa.quaviRel.Trading.OrderData order, IMethodRequest request)
        {
            // Records whether Succeeded was already called, so a later failure while re-reading
            // the order doesn't also report Failed for the same request.
            bool requestSucceeded = false;
            try
            {
                refreshController.isOrderQueued = true;
                // The pending orders task is cancelled before the change is sent.
                refreshController.cancelOrdersTask();
                NorbefenOrder changedOrder = OrderController.ChangeOrder(((PluginOrderData)order).getDataAsNorbefenData(),currentConnSettings);
                if (changedOrder != null)
                {
                    request.Succeeded(Convert.ToString(order.Id));
                    requestSucceeded = true;
                    // Re-read from the broker so the host gets the order's full current state
                    // rather than the change response.
                    changedOrder = OrderController.GetOrder(changedOrder.Id, changedOrder.AccountNumber, currentConnSettings);

                    PluginHost.SendOrder(PluginOrderData.getDataAsPluginData(changedOrder));
                    // When the broker assigns a new ID, the old order is fetched and sent as well.
                    // For example, if order 100 is changed into 101, the host receives 101 and
                    // then 100. A non-numeric order.Id makes Convert.ToInt32 throw, which the
                    // catches handle.
                    if (changedOrder.Id != Convert.ToInt32(order.Id))
                    {
                        // resend the previous order (parentID) data with status 'Canceled'
                        NorbefenOrder oldChangedOrder = OrderController.GetOrder(Convert.ToInt32(order.Id), changedOrder.AccountNumber, currentConnSettings);
                        PluginHost.SendOrder(PluginOrderData.getDataAsPluginData(oldChangedOrder));
                    }

                }
                else
                {
                    this.SendMessage("Modify Order failed.");
                    request.Failed("Unable to change order " + order.Id);
                }
                refreshController.isOrderQueued = false;
            }
            catch (OrderActionFailedException ex)
            {
                // The inner exception is logged first, with its message and stack trace.
                if (ex.InnerException != null)
                {
                    SendMessage(ex.InnerException.Message + "\n" + ex.InnerException.StackTrace);
                }
                this.SendMessage("Order Action Exception: " + ex.Message);
                this.SendMessage(ex.StackTrace);
                if (!requestSucceeded)
                {
                    request.Failed("Order Action Exception: " + ex.Message);
                }
                refreshController.isOrderQueued = false;
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    SendMessage(ex.InnerException.Message + "\n" + ex.InnerException.StackTrace);
                }
                this.SendMessage("Exception: " + ex.Message);
                this.SendMessage(ex.StackTrace);
                if (!requestSucceeded)
                {
                    request.Failed(ex.Message);
                }
                refreshController.isOrderQueued = false;
            }
        }

        /// <summary>
        /// The order is fetched first: if it is unknown, the &amp;&amp; stops before any cancel is
        /// sent and the request fails with the order ID as its message. A non-numeric orderId
        /// throws and fails the request with the exception message.
        /// </summary>
        public void CancelOrder(string orderId, IMethodRequest request)
        {
            SendMessage("Cancelling Order: " + orderId);
            try
            {
                refreshController.isOrderQueued = true;
                refreshController.cancelOrdersTask();
                NorbefenOrder orderToCancel = OrderController.GetOrder(Convert.ToInt32(orderId), currentConnSettings);
                if (orderToCancel != null && OrderController.CancelOrder(Convert.ToInt32(orderId), currentConnSettings))
                {
                    request.Succeeded(orderId);
                    // The status is set locally rather than re-read from the broker before the
                    // order is sent to the host.
                    orderToCancel.Status = "Canceled";
                    PluginHost.SendOrder(PluginOrderData.getDataAsPluginData(orderToCancel));

                }
                else
                {
                    request.Failed(orderId);
                }
                refreshController.isOrderQueued = false;
            }
            catch (Exception ex)
            {
                this.SendMessage("Exception: " + ex.Message);
                this.SendMessage(ex.StackTrace);
                request.Failed(ex.Message);
                refreshController.isOrderQueued = false;
            }
        }


        #endregion Trading

        /// <summary>
        /// Rebuilds the ticket's choices on each call. The accounts come from the profile, and the
        /// list is empty when there is no profile or no accounts.
        /// </summary>
        public void UpdateControls(IOrderTicket orderTicket)
        {
            try
            {
                // account permissions
                List<string> cancelReplaceOrderAccounts = new List<string>();
                if (userTradingProfile == null || userTradingProfile.Accounts == null || userTradingProfile.Accounts.Count < 1)
                {
                    SendMessage("There are no eleigible Accounts to Trade.");
                }
                else
                {
                    foreach (NorbefenAccount account in userTradingProfile.Accounts)
                    {
                        cancelReplaceOrderAccounts.Add(Convert.ToString(account.AccountNumber));
                    }

                }

                orderTicket.Account.Domain = cancelReplaceOrderAccounts.ToArray();
                orderTicket.Account.IsReadonly = false;

                orderTicket.Quantity.IsReadonly = false;

                // allow all supported order types
                orderTicket.Type.Domain = new OrderType[] { new OrderType(StandardOrderType.Market), new OrderType(StandardOrderType.Limit), new OrderType(StandardOrderType.Stop), new OrderType(StandardOrderType.StopLimit) };
                orderTicket.Type.IsReadonly = false;

                // The cast assumes the selected type is a standard one. For example, Stop makes
                // LimitPrice read-only and StopPrice editable, while StopLimit leaves both
                // editable.
                if (orderTicket.Type.Value.IsValid)
                {
                    StandardOrderType orderType = (StandardOrderType)orderTicket.Type.Value.Value;
                    orderTicket.LimitPrice.IsReadonly = (orderType != StandardOrderType.Limit) && (orderType != StandardOrderType.StopLimit);
                    orderTicket.StopPrice.IsReadonly = (orderType != StandardOrderType.Stop) && (orderType != StandardOrderType.StopLimit);
                }
                // all side effects
                orderTicket.Action.Domain = new OrderAction[] { OrderAction.Buy, OrderAction.Sell, OrderAction.SellShort, OrderAction.BuyToCover };
                orderTicket.Action.IsReadonly = false;

                // A template locks account and action. A ticket in TicketSubject mode keeps the
                // action editable. Any other mode keeps the settings made above.
                if (orderTicket.Mode == OrderTicketMode.TicketSubject )
                {
                    orderTicket.Action.IsReadonly = false; // give user power to change order action or close the position 
                }
                else if (orderTicket.Mode == OrderTicketMode.TicketTemplate)
                {
                    orderTicket.Account.IsReadonly = true; // user cannot bind template to account while he is in the trading session mode
                    orderTicket.Action.IsReadonly = true;
                }

                orderTicket.Expiry.Domain = new OrderExpiry[] { OrderExpiry.DayOrder, OrderExpiry.GoodTillCancel };
                orderTicket.Expiry.IsReadonly = false;
            }
            catch(Exception ex)
            {
                // Failures are only logged, so the ticket can be left partly configured.
                this.SendMessage(ex.StackTrace);
                this.SendMessage(ex.Message);
            }
        }

        /// <summary>
        /// Balances, orders and positions are loaded in that order inside one try. A failure in an
        /// earlier step skips the later ones.
        /// </summary>
        private void loadInitialData()
        {
            try
            {
                userTradingProfile = UserController.GetUserProfile(currentConnSettings);
                sendAccountsToApp(UserController.GetUserBalances(currentConnSettings));
                sendOrdersToApp(UserController.GetUserOrders(currentConnSettings));
                sendPositionsToApp(UserController.GetUserPositions(currentConnSettings));
            }catch(Exception ex)
            {
                this.SendMessage(ex.Message);
                this.SendMessage(ex.StackTrace);
            }
        }

        /// <summary>
        /// Each order is sent to the host. Orders whose Status is exactly "filled" or
        /// "partially_filled" are also sent as an execution. The comparison is case-sensitive, and
        /// Status must not be null.
        /// </summary>
        public void sendOrdersToApp(List<NorbefenOrder> orders)
        {
            if (orders == null || orders.Count == 0)
            {
                return;
            }
            foreach (NorbefenOrder order in orders)
            {
                PluginHost.SendOrder((OrderData)PluginOrderData.getDataAsPluginData(order));
                if (order.Status.Equals("filled") || order.Status.Equals("partially_filled"))
                {
                    PluginHost.SendExecution(PluginOrderData.getDataAsExecutionData(order));
                }

            }
        }

        /// <summary>
        /// Each balance entry becomes one account on the host.
        /// </summary>
        public void sendAccountsToApp(List<NorbefenBalance> balances)
        {
            if (balances == null || balances.Count == 0)
            {
                return;
            }

            foreach (NorbefenBalance balance in balances)
            {
                PluginHost.SendAccount(PluginAccountData.getDataAsPluginData(balance));

            }
        }

        // Call this function every time we receive positions - this function will
        // automatically determine if positions were closed and send this information to eSignal...
        public void sendPositionsToApp(List<NorbefenPosition> newPositions)
        {
            List<NorbefenPosition> updatedPositions = new List<NorbefenPosition>();
            if (this.positions == null)
            {
                // this is the first batch of positions - send this to the app;
                this.positions = new List<NorbefenPosition>();
            }
            if (newPositions == null) // no positions from norbefen = positions were closed (all)
            {
                newPositions = new List<NorbefenPosition>();
            }

            foreach (NorbefenPosition newPos in newPositions)
            {
                updatedPositions.Add(newPos);
            }
            // if a previous position is missing from the new position details = it was closed
            // so mark it as such 
            Boolean posFoundFlg = false;
            // Positions are matched by Id only. The old object is changed in place when its
            // quantity is zeroed.
            foreach (NorbefenPosition tPosition in this.positions)
            {

                posFoundFlg = false;
                foreach (NorbefenPosition newPos in newPositions)
                {
                    if (newPos.Id == tPosition.Id)
                    {
                        posFoundFlg = true;
                        break;
                    }
                }
                if (!posFoundFlg && tPosition.Quantity != 0)
                {
                    tPosition.Quantity = 0;
                    updatedPositions.Add(tPosition); // update position with the latest 'qty' - which is '0' - and send to eSignal
                }
            }

            // replace the old list with the udpated one and send all to eSignal
            this.positions = updatedPositions;
            foreach (NorbefenPosition position in this.positions)
            {
                this.PluginHost.SendPosition(PluginPositionData.getDataAsPluginData(position));
            }

        }

        /// <summary>
        /// A null or empty ID is answered with an invalid symbol so the host doesn't wait for one.
        /// </summary>
        private void OnSymbolSubscribed(string symbolId)
        {
            SymbolData symData = new SymbolData(symbolId);

            if (String.IsNullOrEmpty(symbolId))
            {
                symData.Valid = false;
                PluginHost.SendSymbol(symbolId, symData);
                return;
            }

            // determine the subscriptionType and instrumentClass from the eSignal symbol ID
            if (symbolId.Length > 6 || symbolId.StartsWith("O:"))
            {
                symData.Type = SymbolType.CFD; // it's an option
            }
            else
            {
                symData.Type = SymbolType.Stock;
            }

            // Every symbol gets the same pricing fields. Nothing is looked up from the broker
            // here.
            symData.MinMovement = 1;
            symData.PriceScale = 100;
            symData.PointValue = 1.00;
            symData.PriceType = SymbolPriceType.Neutral;
            symData.Valid = true;
            PluginHost.SendSymbol(symbolId, symData);

        }
        /// <summary>
        /// Unsubscribing needs no cleanup, because no per-symbol state is kept.
        /// </summary>
        void OnSymbolUnsubscribed(string symbolId)
        {
        }

        // the symbol's quote, from the broker's quotes request, once per subscription
        private void OnSymbolQuoteSubscribed(string symbolId)
        {
            // No quote is requested before Connect has stored settings. A null quote sends nothing
            // to the host.
            NorbefenQuote quote = currentConnSettings == null ? null : MarketDataController.GetQuoteForSymbol(symbolId, currentConnSettings);
            if (quote != null)
                PluginHost.SendQuote(PluginHelper.GetQuoteAsSymbolData(quote));
        }

        /// <summary>
        /// This is the only host call that checks for null, so it can still be used after
        /// OnHostDetach.
        /// </summary>
        public void SendMessage(string message)
        {
            if (PluginHost != null)
            {
                PluginHost.SendMessage(message);
            }
        }
        #endregion interface IPlugin

        /// <summary>
        /// Null before the first Connect and after OnHostDetach.
        /// </summary>
        public NorbefenConnectionSettings ConnectionSettings
        {
            get
            {
                return currentConnSettings;
            }
        }

        /// <summary>
        /// Write-only. It replaces the profile that UpdateControls reads.
        /// </summary>
        public NorbefenUserProfile UserProfile
        {
            set
            {
                userTradingProfile = value;
            }
        }
    }

}
