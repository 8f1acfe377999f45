using System;
using System.Reflection;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Exceptions;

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
                            if (m_state == ConnectionState.Error ||
                                m_state == ConnectionState.Warning ||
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
        private ConnectionState m_state;
        private bool m_connected;
        private bool m_shouldInitiateDataRequests;
        private bool m_orderSnapshotCompleted;
        private bool m_positionSnapshotCompleted;
        private bool m_accountSnapshotCompleted;
        private bool m_executionSnapshotCompleted;
        private Trading.ApplicationSideDataConverter m_converter;
        private NativePluginResponseProcessor m_responseProcessor;
        #endregion

        #endregion
    }
}
