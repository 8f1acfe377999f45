/*
 * Sits between the host and the broker session: host order calls go to OrdersController, and host
 * symbol subscriptions become market-data subscriptions on WeltenoApiConnector. Engine callbacks
 * come back through CallbacksHandler, whose queue is drained on each PumpMessages event. The
 * controllers exist only between the login-complete alert and the next Cleanup, so the callbacks
 * that use them rely on that order. Cleanup ends the session, drops the handler along with any
 * callbacks not yet dispatched, and clears the quote and depth maps; Connect, Disconnect and a
 * failed login each go through it.
 */
using System;
using System.Collections.Generic;
using com.omnesys.rapi;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;
using TalnoDor.ApiWrappers;

namespace TalnoDor
{
    /// <summary>
    /// The plug-in: logs in with the connection settings, makes the controllers once the login
    /// completes, and runs the broker's callbacks when the host pumps messages. Quote and depth
    /// subscriptions keep one Daily or DOM per symbol and send it after each update.
    /// </summary>
    [Plugin(AreOrderIDsPermanent = true, DataStreamingSupported = true)]
    [SupportedSymbolTypes(SymbolType.Future)]
    sealed class WeltenoPlugin : IPlugin
    {
        private IPluginHost m_pluginHost;
        private CallbacksHandler m_handler;
        /// <summary>
        /// Keyed by the host's symbol string; an entry exists only for a symbol subscribed while
        /// connected.
        /// </summary>
        private readonly Dictionary<string, Daily> m_quotes = new Dictionary<string, Daily>();
        private readonly Dictionary<string, DOM> m_depths = new Dictionary<string, DOM>();

        internal AccountsController AccountsController { get; private set; }
        internal OrdersController OrdersController { get; private set; }
        internal PositionsController PositionsController { get; private set; }
        internal SymbolInfoController SymbolInfoController { get; private set; }

        public void OnHostAttach(IPluginHost host)
        {
            m_pluginHost = host;
            host.PumpMessages += OnPumpMessages;
            host.SymbolQuoteSubscribed += OnQuoteSubscribed;
            host.SymbolQuoteUnsubscribed += OnQuoteUnsubscribed;
            host.SymbolMarketDepthSubscribed += OnDepthSubscribed;
            host.SymbolMarketDepthUnsubscribed += OnDepthUnsubscribed;
        }

        public void OnHostDetach()
        {
            m_pluginHost.PumpMessages -= OnPumpMessages;
            m_pluginHost.SymbolQuoteSubscribed -= OnQuoteSubscribed;
            m_pluginHost.SymbolQuoteUnsubscribed -= OnQuoteUnsubscribed;
            m_pluginHost.SymbolMarketDepthSubscribed -= OnDepthSubscribed;
            m_pluginHost.SymbolMarketDepthUnsubscribed -= OnDepthUnsubscribed;
            m_pluginHost = null;
        }

        public void Connect(MiroZa.quaviRel.Trading.ConnectionSettings settings)
        {
            var connectionSettings = (ConnectionSettings)settings;
            // Invalid settings return before Cleanup, so an existing session is left as it was.
            if (!connectionSettings.isValid)
            {
                SendStateAndMessage(ConnectionState.Blocked, "Enter the user, password and system");
                return;
            }

            // Cleanup comes first, so a reconnect ends any old session and starts with no
            // controllers or subscriptions.
            Cleanup();
            Connection.Reset();
            SendStateAndMessage(ConnectionState.Connecting, "Connecting");
            // Each connection gets a new handler: the old one is no longer reachable from
            // OnPumpMessages, so callbacks still queued on it are never run.
            m_handler = new CallbacksHandler(this);
            WeltenoApiConnector.Connect(m_handler, connectionSettings);
        }

        public void Disconnect()
        {
            Cleanup();
            SendStateAndMessage(ConnectionState.Disconnected, "Disconnected");
        }

        public IConnectionSettingsPage CreateConnectionSettingsPage()
        {
            return null;
        }

        public ISymbolLookupPage CreateSymbolLookupPage()
        {
            return null;
        }

        public void UpdateControls(IOrderTicket orderTicket)
        {
            OrderTicketController.UpdateControls(orderTicket);
        }

        public void PlaceOrder(MiroZa.quaviRel.Trading.OrderData order, IMethodRequest request)
        {
            // The host's order is cast to the plug-in's OrderData; OrdersController is set only
            // once login completes.
            OrdersController.PlaceOrder((OrderData)order, request);
        }

        public void ReplaceOrder(MiroZa.quaviRel.Trading.OrderData order, IMethodRequest request)
        {
            OrdersController.ReplaceOrder((OrderData)order, request);
        }

        public void CancelOrder(string orderId, IMethodRequest request)
        {
            OrdersController.CancelOrder(orderId, request);
        }

        public OrderTypeDeclaration[] GetSupportedOrderTypes()
        {
            return OrderTypes.SupportedOrderTypes;
        }

        /// <summary>
        /// The host's symbol already has the "symbol.exchange" form the plug-in trades.
        /// </summary>
        public string MapSymbolFrom(IInputSymbol symbol)
        {
            return symbol.Symbol;
        }

        internal void OnAlert(AlertInfo info)
        {
            // Every alert is recorded, whatever its type; only the two login alerts change the
            // state.
            Connection.Alerts.Add(info);
            if (info.AlertType == Constants.ALERT_LOGIN_COMPLETE)
            {
                // The controllers are made here, on the pumping thread, so AccountsController
                // exists before SubscribeOnAccountsUpdates asks for the account list that
                // OnAccountList handles.
                AccountsController = new AccountsController(m_pluginHost);
                PositionsController = new PositionsController(m_pluginHost);
                OrdersController = new OrdersController(m_pluginHost);
                SymbolInfoController = new SymbolInfoController(m_pluginHost, this);
                SendStateAndMessage(ConnectionState.Connected, info.Message);
                AccountsController.SubscribeOnAccountsUpdates();
            }
            else if (info.AlertType == Constants.ALERT_LOGIN_FAILED)
            {
                Cleanup();
                SendStateAndMessage(ConnectionState.Blocked, info.Message);
            }
        }

        internal void OnAccountList(AccountListInfo info)
        {
            AccountsController.AccountsListReceived(info);
            AccountsController.UpdateAccounts();
            // EndOfAllHistory is sent after each account list has been stored and pushed to the
            // host.
            m_pluginHost.EndOfAllHistory();
        }

        internal void OnQuote(Daily.DailyDiff diff)
        {
            Daily daily;
            // Updates for a symbol that is not subscribed, or was unsubscribed after the callback
            // was queued, are dropped.
            if (m_quotes.TryGetValue(diff.data.symbol, out daily))
            {
                // The same Daily object is merged into and sent again on every update for its
                // symbol.
                daily.Merge(diff);
                m_pluginHost.SendQuote(daily);
            }
        }

        internal void OnDepth(Contract contract, Action<DOM> update)
        {
            DOM dom;
            if (m_depths.TryGetValue(contract, out dom))
            {
                update(dom);
                m_pluginHost.SendMarketDepth(dom);
            }
        }

        private void OnPumpMessages()
        {
            // Before the first Connect and after Cleanup there is no handler, so a pump does
            // nothing.
            m_handler?.Dispatch();
        }

        private void OnQuoteSubscribed(string symbol)
        {
            Subscribe(symbol, m_quotes, new Daily(symbol), Constants.MD_BEST | Constants.MD_PRINTS);
        }

        private void OnQuoteUnsubscribed(string symbol)
        {
            Unsubscribe(symbol, m_quotes, Constants.MD_BEST | Constants.MD_PRINTS);
        }

        private void OnDepthSubscribed(string symbol)
        {
            Subscribe(symbol, m_depths, new DOM(symbol), Constants.MD_QUOTES);
        }

        private void OnDepthUnsubscribed(string symbol)
        {
            Unsubscribe(symbol, m_depths, Constants.MD_QUOTES);
        }

        /// <summary>
        /// Codes that are no valid contract, and subscriptions while disconnected, are ignored.
        /// </summary>
        private static void Subscribe<T>(string symbol, Dictionary<string, T> subscriptions, T data, int flags)
        {
            var contract = new Contract(symbol);
            var connector = WeltenoApiConnector.instance();
            // An invalid code or a missing session returns before the map is touched, so no later
            // update or unsubscribe acts on that symbol.
            if (!contract.IsValid || connector == null)
                return;
            // The indexer makes a repeated subscribe replace the stored Daily or DOM with the new
            // one and subscribe again.
            subscriptions[symbol] = data;
            connector.SubscribeMarketData(contract, flags, true);
        }

        private static void Unsubscribe<T>(string symbol, Dictionary<string, T> subscriptions, int flags)
        {
            // The engine is told only when the symbol was in the map, so a symbol refused by
            // Subscribe is never unsubscribed.
            if (subscriptions.Remove(symbol))
                WeltenoApiConnector.instance()?.SubscribeMarketData(new Contract(symbol), flags, false);
        }

        private void Cleanup()
        {
            // The connector's Disconnect clears its static instance, so Subscribe ignores requests
            // until the next Connect.
            WeltenoApiConnector.instance()?.Disconnect();
            m_handler = null;
            // SymbolInfoController is the only controller disposed; the others are just dropped.
            SymbolInfoController?.Dispose();
            SymbolInfoController = null;
            AccountsController = null;
            OrdersController = null;
            PositionsController = null;
            m_quotes.Clear();
            m_depths.Clear();
        }

        private void SendStateAndMessage(ConnectionState state, string message)
        {
            // The message is sent before the state.
            m_pluginHost.SendMessage(new MessageData(message));
            m_pluginHost.SendConnectionState(state);
        }
    }
}
