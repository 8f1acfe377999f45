using System.Collections.Concurrent;
using com.omnesys.rapi;
using MiroZa.quaviRel.Trading;
using TalnoDor.ApiWrappers;

namespace TalnoDor
{
    /// <summary>
    /// The plug-in's one session with the broker's engine, made by Connect and reached through
    /// instance() (null while disconnected). It keeps each order's pending request until a report
    /// answers it.
    /// </summary>
    sealed class WeltenoApiConnector
    {
        static WeltenoApiConnector s_instance;

        readonly REngine m_engine;
        readonly ConcurrentDictionary<string, IMethodRequest> m_contexts = new ConcurrentDictionary<string, IMethodRequest>();

        WeltenoApiConnector(RCallbacks callbacks)
        {
            m_engine = new REngine(callbacks);
        }

        public static WeltenoApiConnector instance()
        {
            return s_instance;
        }

        /// <summary>
        /// Logs in; the result arrives as an alert through the callbacks.
        /// </summary>
        public static void Connect(RCallbacks callbacks, ConnectionSettings settings)
        {
            s_instance?.Disconnect();
            s_instance = new WeltenoApiConnector(callbacks);
            s_instance.m_engine.Login(settings.user, settings.password, settings.system);
        }

        public void Disconnect()
        {
            m_engine.Dispose();
            if (s_instance == this)
                s_instance = null;
        }

        public void SubscribeOnAccountsUpdates()
        {
            m_engine.GetAccounts();
            m_engine.SubscribePnl();
        }

        public void SubscribeOrders()
        {
            m_engine.SubscribeOrders();
        }

        public void SubscribeOnExecutions()
        {
            m_engine.SubscribeFills();
        }

        public void PlaceOrder(OrderParams param)
        {
            KeepContext(m_engine.SendOrder(param), param.Context as IMethodRequest);
        }

        public void ModifyOrder(ModifyOrderParams param)
        {
            KeepContext(param.OrderNum, param.Context as IMethodRequest);
            m_engine.ModifyOrder(param);
        }

        public void CancelOrder(AccountInfo account, string orderNum, IMethodRequest request)
        {
            KeepContext(orderNum, request);
            m_engine.CancelOrder(account, orderNum, request);
        }

        /// <summary>
        /// The request still waiting for a report on the order, or null.
        /// </summary>
        public IMethodRequest OrderContext(string orderNum)
        {
            IMethodRequest request;
            return m_contexts.TryGetValue(orderNum, out request) ? request : null;
        }

        public void ResetOrderContext(string orderNum)
        {
            IMethodRequest request;
            m_contexts.TryRemove(orderNum, out request);
        }

        /// <summary>
        /// Asks for the contract's reference data and price increments.
        /// </summary>
        public void SubscribeSymbol(string exchange, string symbol)
        {
            m_engine.GetRefData(exchange, symbol);
            m_engine.GetPriceIncrInfo(exchange, symbol);
        }

        /// <summary>
        /// Starts or stops the market data named by flags (Constants.MD_...).
        /// </summary>
        public void SubscribeMarketData(Contract contract, int flags, bool subscribe)
        {
            if (subscribe)
                m_engine.Subscribe(contract.Exchange, contract.Symbol, flags);
            else
                m_engine.Unsubscribe(contract.Exchange, contract.Symbol, flags);
        }

        void KeepContext(string orderNum, IMethodRequest request)
        {
            if (request != null)
                m_contexts[orderNum] = request;
        }
    }
}
