using System;
using System.Collections.Generic;
using System.Reflection;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals;

namespace ManagedPluginHost
{
    public class EldarelPluginAdapter : IEldarelPluginAdapter
    {
        #region IEldarelPluginAdapter Members
        public virtual event ConnectionStateDataEventHandler OnConnectionStateDataEventHandler;
        public virtual event ConnectionStateEventHandler OnConnectionStateEventHandler;
        public virtual event SymbolDataEventHandler OnSymbolDataEventHandler;
        public virtual event QuoteDataEventHandler OnQuoteDataEventHandler;
        public virtual event MarketDepthDataEventHandler OnMarketDepthDataEventHandler;
        public virtual event OrderDataEventHandler OnOrderDataEventHandler;
        public virtual event PositionDataEventHandler OnPositionDataEventHandler;
        public virtual event ExecutionDataEventHandler OnExecutionDataEventHandler;
        public virtual event AccountDataEventHandler OnAccountDataEventHandler;
        public virtual event MessageDataEventHandler OnMessageDataEventHandler;
        public virtual event OrderOperationCompletedEventHandler OnOrderOperationCompletedEventHandler;

        unsafe public void Cleanup()
        {
#if NATIVE
            if (m_messagesDataRequest != null)
            {
                DataRequestChannel.destroy(&m_messagesDataRequest->sink);
                Memory.delete(m_messagesDataRequest);
            }
            m_messagesDataRequest = null;

            if (m_connectionStateDataRequest != null)
            {
                DataRequestChannel.destroy(&m_connectionStateDataRequest->sink);
                Memory.delete(m_connectionStateDataRequest);
            }
            m_connectionStateDataRequest = null;

            if (m_symbolDataDataRequest != null)
            {
                DataRequestChannel.destroy(&m_symbolDataDataRequest->sink);
                Memory.delete(m_symbolDataDataRequest);
            }
            m_symbolDataDataRequest = null;

            if (m_symbolMarketDepthDataRequest != null)
            {
                DataRequestChannel.destroy(&m_symbolMarketDepthDataRequest->sink);
                Memory.delete(m_symbolMarketDepthDataRequest);
            }
            m_symbolMarketDepthDataRequest = null;

            if (m_symbolQuoteDataRequest != null)
            {
                DataRequestChannel.destroy(&m_symbolQuoteDataRequest->sink);
                Memory.delete(m_symbolQuoteDataRequest);
            }
            m_symbolQuoteDataRequest = null;

            if (m_orderDataRequest != null)
            {
                DataRequestChannel.destroy(&m_orderDataRequest->sink);
                Memory.delete(m_orderDataRequest);
            }
            m_orderDataRequest = null;

            if (m_positionDataRequest != null)
            {
                DataRequestChannel.destroy(&m_positionDataRequest->sink);
                Memory.delete(m_positionDataRequest);
            }
            m_positionDataRequest = null;

            if (m_executionDataRequest != null)
            {
                DataRequestChannel.destroy(&m_executionDataRequest->sink);
                Memory.delete(m_executionDataRequest);
            }
            m_executionDataRequest = null;

            if (m_accountDataRequest != null)
            {
                DataRequestChannel.destroy(&m_accountDataRequest->sink);
                Memory.delete(m_accountDataRequest);
            }
            m_accountDataRequest = null;

            m_nativePlugin = null;
#else
            m_plugin = null;
#endif
        }
        #endregion


        #region Construction
        internal EldarelPluginAdapter(IPlugin plugin, Trading.PluginHostImpl host, Trading.ApplicationSideDataConverter converter,
            Trading.PluginDataConverter pluginConverter, NativePluginResponseProcessor responseProcessor, IPluginMetaInformationProvider metaInformationProvider)
        {
            m_plugin = plugin;
            m_host = host;
            m_converter = converter;
            m_pluginConverter = pluginConverter;
            m_responseProcessor = responseProcessor;
            m_metaInformationProvider = metaInformationProvider;
            m_state = ConnectionState.Disconnected;
        }
        #endregion

        #region Calls into the plug-in
        public void Connect(string connectionString)
        {
            RetrieveAndProcessSupportedOrderTypes();
            m_plugin.Connect(m_pluginConverter.ConvertConnectionData(connectionString));
        }

        public void Disconnect()
        {
            m_plugin.Disconnect();
        }

        public void SubscribeSymbol(string symbolId) { m_host.raise_SymbolSubscribed(symbolId); }
        public void UnsubscribeSymbol(string symbolId) { m_host.raise_SymbolUnsubscribed(symbolId); }
        public void SubscribeQuote(string symbolId) { m_host.raise_SymbolQuoteSubscribed(symbolId); }
        public void UnsubscribeQuote(string symbolId) { m_host.raise_SymbolQuoteUnsubscribed(symbolId); }
        public void SubscribeMarketDepth(string symbolId) { m_host.raise_SymbolMarketDepthSubscribed(symbolId); }
        public void UnsubscribeMarketDepth(string symbolId) { m_host.raise_SymbolMarketDepthUnsubscribed(symbolId); }

        public void PlaceOrder(Trading.ApplicationSideRecordData orderData, OrderOperationCompletedEventHandler handler)
        {
            OrderData order = ConvertToOrderData(orderData);
            Module1.WriteLogLines(Module1.AppendRecordData(Module1.AppendLogLine(new List<string>(), "PlaceOrder: "), order));
            m_plugin.PlaceOrder(order, new MethodRequest(this, orderData, handler));
        }

        public void ReplaceOrder(Trading.ApplicationSideRecordData orderData, OrderOperationCompletedEventHandler handler)
        {
            OrderData order = ConvertToOrderData(orderData);
            Module1.WriteLogLines(Module1.AppendRecordData(Module1.AppendLogLine(new List<string>(), "ReplaceOrder: "), order));
            m_plugin.ReplaceOrder(order, new MethodRequest(this, orderData, handler));
        }

        public void CancelOrder(Trading.ApplicationSideRecordData orderData, OrderOperationCompletedEventHandler handler)
        {
            Module1.WriteLogLines(Module1.AppendLogLine(new List<string>(), "CancelOrder: " + orderData.Id));
            m_plugin.CancelOrder(orderData.Id, new MethodRequest(this, orderData, handler));
        }

        public Trading.DomainsAndReadonly GetDomains(Trading.ApplicationSideRecordData orderData, bool place)
        {
            return GetDomains(orderData, place ? OrderTicketMode.PlaceOrder : OrderTicketMode.ReplaceOrder,
                PluginMetaInfo.GetOrderInputs(m_metaInformationProvider, OrderTopic()));
        }

        public Trading.DomainsAndReadonly GetMultilegOrderDomains(Trading.ApplicationSideRecordData orderData, bool place)
        {
            return GetDomains(orderData, OrderTicketMode.PlaceMultilegOrder,
                PluginMetaInfo.GetMultilegOrderInputs(m_metaInformationProvider, OrderTopic()));
        }

        public string MapSymbolFrom(TestUserInput userInput)
        {
            var symbol = new Trading.InputSymbolImpl(userInput);
            try
            {
                return m_plugin.MapSymbolFrom(symbol);
            }
            finally
            {
                symbol.MarkAsDisposed();
            }
        }

        /// <summary>
        /// The pump: lets the plug-in run, then raises the events of the records it sent, and runs the
        /// completion callbacks of the order requests.
        /// </summary>
        public void PumpMessages()
        {
            try
            {
                m_host.DoPumpMessages();
            }
            catch (System.Exception exception)
            {
                Trading.UnhandledExceptionHook.SendUnexpectedExceptionToSink(exception);
            }
            ProcessResponses();
            if (m_shouldInitiateDataRequests)
            {
                m_shouldInitiateDataRequests = false;
                m_host.InitiateDataRequests();
                ProcessResponses();
            }
            Action completion;
            while ((completion = PopCompletion()) != null)
            {
                completion();
            }
        }
        #endregion

        #region Helpers of the calls
        internal void QueueCompletion(Action completion)
        {
            lock (m_completions)
            {
                m_completions.Enqueue(completion);
            }
        }

        private Action PopCompletion()
        {
            lock (m_completions)
            {
                return m_completions.Count > 0 ? m_completions.Dequeue() : null;
            }
        }

        private OrderData ConvertToOrderData(Trading.ApplicationSideRecordData orderData)
        {
            OrderData order = m_pluginConverter.Factory.CreateOrderDataInstance();
            IRecordDataContent content = RecordData.GetContent(order);
            foreach (string field in orderData.Fields)
            {
                object value = orderData[field];
                content[field] = field == "type" && value is string ? m_pluginConverter.ConvertOrderTypeFromString((string)value) : value;
            }
            return order;
        }

        private TopicObject OrderTopic()
        {
            return PluginMetaInfo.GetPluginTopics(m_metaInformationProvider)[TopicType.Order];
        }

        private Trading.DomainsAndReadonly GetDomains(Trading.ApplicationSideRecordData orderData, OrderTicketMode mode, IEnumerable<string> inputs)
        {
            var ticket = new Trading.OrderTicketImpl(mode, OrderTopic(), inputs, orderData, m_pluginConverter, m_host.Validator);
            m_plugin.UpdateControls(ticket);
            return ticket.Detach();
        }
        #endregion

        #region Public interface
        private void ProcessResponses()
        {
            var response = m_responseProcessor.PopResponse();
            while (response != null)
            {
                if (response.Data == null)
                {
                    HandleEndSnapshot(response.Topic);
                }
                else
                {
                    object data = response.Data;
                    PluginTopic topic = response.Topic;
                    HandleRecord(topic, data);
                }
                response = m_responseProcessor.PopResponse();
            }
        }

        private void RetrieveAndProcessSupportedOrderTypes()
        {
            OrderTypeDeclaration[] orderTypesArray = GetSupportedOrderTypes();
            Trading.OrderTypeDeclarationsAccessor.EnsureValid(orderTypesArray);
            Trading.OrderTypeDeclarationsAccessor orderTypeDeclarations = new Trading.OrderTypeDeclarationsAccessor(orderTypesArray);
            m_converter.SetOrderTypeDeclarations(orderTypeDeclarations);
        }

        private OrderTypeDeclaration[] GetSupportedOrderTypes()
        {
            OrderTypeDeclaration[] orderTypesArray = null;
            // Find plugin adaptor and retrieve supported order types
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assemblies.Length; ++i)
            {
                Type adaptor = assemblies[i].GetType("NativeTradingPluginAdaptorAccessor");
                if (adaptor != null)
                {
                    orderTypesArray = (OrderTypeDeclaration[])adaptor.GetMethod("SupportedOrderTypes").Invoke(null, null);
                }
            }
            return orderTypesArray;
        }

        private void ResetConnectedFlagAndSnapshotStates()
        {
            m_connected = false;
            m_shouldInitiateDataRequests = false;
            m_orderSnapshotCompleted = false;
            m_positionSnapshotCompleted = false;
            m_accountSnapshotCompleted = false;
            m_executionSnapshotCompleted = false;
        }

        private void TryRaiseConnectionStateEventHandler()
        {
            if (m_connected)
            {
                if (m_orderSnapshotCompleted && m_positionSnapshotCompleted && m_accountSnapshotCompleted && m_executionSnapshotCompleted)
                {
                    raise_OnConnectionStateEventHandler(ConnectionState.Connected);
                }
            }
            else
            {
                raise_OnConnectionStateEventHandler(m_state);
            }
        }

        private void HandleRecord(PluginTopic topic, object data)
        {
            switch (topic)
            {
                case PluginTopic.DEPTH:
                    raise_OnMarketDepthDataEventHandler((MarketDepthData)data);
                    break;
                case PluginTopic.HISTORICAL:
                    break;
                case PluginTopic.SYMBOL:
                    raise_OnSymbolDataEventHandler((SymbolData)data);
                    break;
                case PluginTopic.QUOTE:
                    raise_OnQuoteDataEventHandler((QuoteData)data);
                    break;
                case PluginTopic.ORDER:
                    raise_OnOrderDataEventHandler((Trading.ApplicationSideRecordData)data);
                    break;
                case PluginTopic.EXECUTION:
                    raise_OnExecutionDataEventHandler((Trading.ApplicationSideRecordData)data);
                    break;
                case PluginTopic.POSITION:
                    raise_OnPositionDataEventHandler((Trading.ApplicationSideRecordData)data);
                    break;
                case PluginTopic.ACCOUNT:
                    raise_OnAccountDataEventHandler((Trading.ApplicationSideRecordData)data);
                    break;
                case PluginTopic.CONNSTATUS:
                    {
                        raise_OnConnectionStateDataEventHandler((ConnectionStateData)data);

                        var state = ((ConnectionStateData)data).State;
                        m_state = state;
                        m_connected = (state == ConnectionState.Connected) ? true : false;

                        TryRaiseConnectionStateEventHandler();

                        if (m_connected)
                        {
                            m_shouldInitiateDataRequests = true;
                        }
                        else
                        {
                            if (m_state == ConnectionState.InternalError ||
                                m_state == ConnectionState.Blocked ||
                                m_state == ConnectionState.Disconnected)
                            {
                                m_responseProcessor.Clear();
                            }
                            ResetConnectedFlagAndSnapshotStates();
                        }
                    }
                    break;
                case PluginTopic.MESSAGE:
                    raise_OnMessageDataEventHandler((Trading.ApplicationSideRecordData)data);
                    break;
            }
        }

        private void HandleEndSnapshot(PluginTopic topic)
        {
            switch (topic)
            {
                case PluginTopic.ORDER:
                    m_orderSnapshotCompleted = true;
                    TryRaiseConnectionStateEventHandler();
                    break;
                case PluginTopic.EXECUTION:
                    m_executionSnapshotCompleted = true;
                    TryRaiseConnectionStateEventHandler();
                    break;
                case PluginTopic.POSITION:
                    m_positionSnapshotCompleted = true;
                    TryRaiseConnectionStateEventHandler();
                    break;
                case PluginTopic.ACCOUNT:
                    m_accountSnapshotCompleted = true;
                    TryRaiseConnectionStateEventHandler();
                    break;
            }
        }
        #endregion

        #region Internal interface
        #region Events raisers
        public void raise_OnConnectionStateDataEventHandler(ConnectionStateData arg)
        {
            var handler = OnConnectionStateDataEventHandler;
            if (handler != null) handler(arg);
        }

        public void raise_OnConnectionStateEventHandler(ConnectionState arg)
        {
            var handler = OnConnectionStateEventHandler;
            if (handler != null) handler(arg);
        }

        public void raise_OnSymbolDataEventHandler(SymbolData arg)
        {
            var handler = OnSymbolDataEventHandler;
            if (handler != null) handler(arg);
        }

        public void raise_OnQuoteDataEventHandler(QuoteData arg)
        {
            var handler = OnQuoteDataEventHandler;
            if (handler != null) handler(arg);
        }

        public void raise_OnMarketDepthDataEventHandler(MarketDepthData arg)
        {
            var handler = OnMarketDepthDataEventHandler;
            if (handler != null) handler(arg);
        }

        public void raise_OnOrderDataEventHandler(Trading.ApplicationSideRecordData arg)
        {
            var handler = OnOrderDataEventHandler;
            if (handler != null) handler(arg);
        }

        public void raise_OnPositionDataEventHandler(Trading.ApplicationSideRecordData arg)
        {
            var handler = OnPositionDataEventHandler;
            if (handler != null) handler(arg);
        }

        public void raise_OnExecutionDataEventHandler(Trading.ApplicationSideRecordData arg)
        {
            var handler = OnExecutionDataEventHandler;
            if (handler != null) handler(arg);
        }

        public void raise_OnAccountDataEventHandler(Trading.ApplicationSideRecordData arg)
        {
            var handler = OnAccountDataEventHandler;
            if (handler != null) handler(arg);
        }

        public void raise_OnMessageDataEventHandler(Trading.ApplicationSideRecordData arg)
        {
            var handler = OnMessageDataEventHandler;
            if (handler != null) handler(arg);
        }

        public void raise_OnOrderOperationCompletedEventHandler(Trading.ApplicationSideRecordData arg1, string arg2)
        {
            var handler = OnOrderOperationCompletedEventHandler;
            if (handler != null) handler(arg1, arg2);
        }
        #endregion

        #region Internal members
#if NATIVE
        unsafe private EldarelPluginExtended* m_nativePlugin; 
        unsafe private DataRequestChannel* m_messagesDataRequest;
        unsafe private DataRequestChannel* m_connectionStateDataRequest;
        unsafe private DataRequestChannel* m_symbolDataDataRequest;
        unsafe private DataRequestChannel* m_symbolQuoteDataRequest;
        unsafe private DataRequestChannel* m_symbolMarketDepthDataRequest;
        unsafe private DataRequestChannel* m_orderDataRequest;
        unsafe private DataRequestChannel* m_positionDataRequest;
        unsafe private DataRequestChannel* m_executionDataRequest;
        unsafe private DataRequestChannel* m_accountDataRequest;
#endif
        private ConnectionState m_state;
        private bool m_connected;
        private bool m_shouldInitiateDataRequests;
        private bool m_orderSnapshotCompleted;
        private bool m_positionSnapshotCompleted;
        private bool m_accountSnapshotCompleted;
        private bool m_executionSnapshotCompleted;
        private Trading.ApplicationSideDataConverter m_converter;
        private NativePluginResponseProcessor m_responseProcessor;
        private IPlugin m_plugin;
        private Trading.PluginHostImpl m_host;
        private Trading.PluginDataConverter m_pluginConverter;
        private IPluginMetaInformationProvider m_metaInformationProvider;
        private readonly Queue<Action> m_completions = new Queue<Action>();
        #endregion

        #endregion
    }
}
