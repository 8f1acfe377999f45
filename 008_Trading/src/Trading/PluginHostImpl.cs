/*
 * Host side of a plug-in connection. It forwards the plug-in's records to an IDataRequestSink
 * under PluginTopic keys, but holds back account, order, position and execution records until
 * InitiateDataRequests signals that the application is ready. Held records go to
 * NotSentObjectStorage and are replayed by PerformDeferredActions, which DoPumpMessages also runs.
 * Accounts are replayed first, because orders, positions and executions wait until the account
 * history has ended. One lock object guards the readiness flags and the storage, and any
 * connection state other than Connected empties the storage and resets the flags.
 * UnhandledExceptionHook routes AppDomain and Windows Forms unhandled exceptions to a single sink.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using ManagedPluginHost;
using Exceptions = MiroZa.quaviRel.Trading.Exceptions;


namespace Trading
{
    unsafe partial class PluginHostImpl : IPluginHost
    {
        #region Events/Callbacks
        private PumpMessagesEventHandler m_PumpMessagesEvent;
        public virtual event PumpMessagesEventHandler PumpMessages
        {
            // Delegate.Combine returns a new delegate, so each add builds a fresh invocation list.
            // Removing a handler that is not present leaves the list unchanged.
            add { m_PumpMessagesEvent = (PumpMessagesEventHandler)Delegate.Combine(m_PumpMessagesEvent, value); }
            remove { m_PumpMessagesEvent = (PumpMessagesEventHandler)Delegate.Remove(m_PumpMessagesEvent, value); }
        }
        public void raise_PumpMessages()
        {
            // The delegate is copied to a local before the null check, so a handler removed on
            // another thread between the check and the call cannot turn the call into a null
            // invoke. Every raise_ method below uses the same pattern.
            PumpMessagesEventHandler local = m_PumpMessagesEvent;
            if (local != null) local();
        }

        private SymbolEventHandler m_SymbolSubscribedEvent;
        public virtual event SymbolEventHandler SymbolSubscribed
        {
            add { m_SymbolSubscribedEvent = (SymbolEventHandler)Delegate.Combine(m_SymbolSubscribedEvent, value); }
            remove { m_SymbolSubscribedEvent = (SymbolEventHandler)Delegate.Remove(m_SymbolSubscribedEvent, value); }
        }
        public void raise_SymbolSubscribed(string arg)
        {
            SymbolEventHandler local = m_SymbolSubscribedEvent;
            if (local != null) local(arg);
        }

        private SymbolEventHandler m_SymbolUnsubscribedEvent;
        public virtual event SymbolEventHandler SymbolUnsubscribed
        {
            add { m_SymbolUnsubscribedEvent = (SymbolEventHandler)Delegate.Combine(m_SymbolUnsubscribedEvent, value); }
            remove { m_SymbolUnsubscribedEvent = (SymbolEventHandler)Delegate.Remove(m_SymbolUnsubscribedEvent, value); }
        }
        public void raise_SymbolUnsubscribed(string arg)
        {
            SymbolEventHandler local = m_SymbolUnsubscribedEvent;
            if (local != null) local(arg);
        }

        private SymbolEventHandler m_SymbolQuoteSubscribedEvent;
        public virtual event SymbolEventHandler SymbolQuoteSubscribed
        {
            add { m_SymbolQuoteSubscribedEvent = (SymbolEventHandler)Delegate.Combine(m_SymbolQuoteSubscribedEvent, value); }
            remove { m_SymbolQuoteSubscribedEvent = (SymbolEventHandler)Delegate.Remove(m_SymbolQuoteSubscribedEvent, value); }
        }
        public void raise_SymbolQuoteSubscribed(string arg)
        {
            SymbolEventHandler local = m_SymbolQuoteSubscribedEvent;
            if (local != null) local(arg);
        }

        private SymbolEventHandler m_SymbolQuoteUnsubscribedEvent;
        public virtual event SymbolEventHandler SymbolQuoteUnsubscribed
        {
            add { m_SymbolQuoteUnsubscribedEvent = (SymbolEventHandler)Delegate.Combine(m_SymbolQuoteUnsubscribedEvent, value); }
            remove { m_SymbolQuoteUnsubscribedEvent = (SymbolEventHandler)Delegate.Remove(m_SymbolQuoteUnsubscribedEvent, value); }
        }
        public void raise_SymbolQuoteUnsubscribed(string arg)
        {
            SymbolEventHandler local = m_SymbolQuoteUnsubscribedEvent;
            if (local != null) local(arg);
        }

        private SymbolEventHandler m_SymbolMarketDepthSubscribedEvent;
        public virtual event SymbolEventHandler SymbolMarketDepthSubscribed
        {
            add { m_SymbolMarketDepthSubscribedEvent = (SymbolEventHandler)Delegate.Combine(m_SymbolMarketDepthSubscribedEvent, value); }
            remove { m_SymbolMarketDepthSubscribedEvent = (SymbolEventHandler)Delegate.Remove(m_SymbolMarketDepthSubscribedEvent, value); }
        }
        public void raise_SymbolMarketDepthSubscribed(string arg)
        {
            SymbolEventHandler local = m_SymbolMarketDepthSubscribedEvent;
            if (local != null) local(arg);
        }

        private SymbolEventHandler m_SymbolMarketDepthUnsubscribedEvent;
        public virtual event SymbolEventHandler SymbolMarketDepthUnsubscribed
        {
            add { m_SymbolMarketDepthUnsubscribedEvent = (SymbolEventHandler)Delegate.Combine(m_SymbolMarketDepthUnsubscribedEvent, value); }
            remove { m_SymbolMarketDepthUnsubscribedEvent = (SymbolEventHandler)Delegate.Remove(m_SymbolMarketDepthUnsubscribedEvent, value); }
        }
        public void raise_SymbolMarketDepthUnsubscribed(string arg)
        {
            SymbolEventHandler local = m_SymbolMarketDepthUnsubscribedEvent;
            if (local != null) local(arg);
        }
        #endregion

        #region Initialization

        /// <summary>
        /// The readiness flags and m_accountHistoryCompleted start false, so account, order,
        /// position and execution records are held until InitiateDataRequests. Streaming support
        /// starts true until SetDataStreamingSupported changes it.
        /// </summary>
        public PluginHostImpl(PluginDataConverter converter, PluginDataValidator validator, IDataRequestSink plugin)
        {
            m_synchronizer = new Object();
            m_converter = converter;
            m_validator = validator;
            m_notSentObjectStorage = new NotSentObjectStorage(this);

            m_plugin = plugin;
            m_hostAttached = true;
            m_dataStreamingSupported = true;
        }
        #endregion

        #region Misc State
        public void DoPumpMessages()
        {
            // Flushes held records before raising PumpMessages, so each pump first forwards
            // anything that has become sendable since the previous pump.
            PerformDeferredActions();
            raise_PumpMessages();
        }

        public void SetDataStreamingSupported(bool value)
        {
            m_dataStreamingSupported = value;
        }

        public string[] AccountNames
        {
            get { return m_validator.AccountNames; }
        }

        public PluginDataValidator Validator
        {
            get { return m_validator; }
        }
        #endregion


        #region IPluginHost
        /// <summary>
        /// Symbols, quotes, depth and messages are forwarded at once, without taking the lock or
        /// checking readiness.
        /// </summary>
        public void SendSymbol(string OriginalSymbolId, SymbolData symbol)
        {
            m_plugin.OnRecord(PluginTopic.SYMBOL, symbol);
        }

        public void SendQuote(QuoteData daily)
        {
            m_plugin.OnRecord(PluginTopic.QUOTE, daily);
        }

        public void SendMarketDepth(MarketDepthData marketDepth)
        {
            m_plugin.OnRecord(PluginTopic.DEPTH, marketDepth);
        }

        public void SendConnectionState(ConnectionStateData value)
        {
            // Works on the clone returned by the factory, and fills DataStreamingSupported from
            // the host setting only when the plug-in left it null.
            ConnectionStateData state = Converter().Factory.CloneConnectionStateData(value);
            if (state.DataStreamingSupported == null)
                state.DataStreamingSupported = m_dataStreamingSupported;

            lock (m_synchronizer)
            {
                // Any state other than Connected clears the held records and all readiness flags.
                // Records sent before the next InitiateDataRequests are therefore held again.
                if (state.State != ConnectionState.Connected)
                {
                    // The application asks for the histories again on the next connection.
                    m_notSentObjectStorage.Clear();
                    m_accountHistoryCompleted = false;
                    m_applicationReadyToReceiveOrders = false;
                    m_applicationReadyToReceivePositions = false;
                    m_applicationReadyToReceiveExecutions = false;
                    m_applicationReadyToReceiveAccounts = false;
                }
                // The status record is forwarded inside the lock, so the reset and the status
                // reach the sink before any record from another thread that is waiting on the
                // lock.
                m_plugin.OnRecord(PluginTopic.CONNSTATUS, state);
            }
        }

        public void SendMessage(MessageData value)
        {
            m_plugin.OnRecord(PluginTopic.MESSAGE, value);
        }

        public void SendAccount(AccountData value)
        {
            lock (m_synchronizer)
            {
                // Accounts depend only on the application being ready, not on any history having
                // ended.
                if (CanSendAccounts)
                    SendAccountToAdaptor(value);
                else
                    m_notSentObjectStorage.Add(Topic.ID.Accounts, value);
            }
        }

        public void EndAccountHistory()
        {
            lock (m_synchronizer)
            {
                // While accounts are still held, only the end-of-history flag is stored. This
                // method runs again during the account replay, and then it takes the first branch.
                if (CanSendAccounts)
                {
                    m_plugin.OnEndSnapshot(PluginTopic.ACCOUNT);
                    // The history is marked complete before the flush, because CanSendOrders,
                    // CanSendPositions and CanSendExecutions all require it. The flush then
                    // forwards whatever orders, positions and executions were held while the
                    // account history was open.
                    m_accountHistoryCompleted = true;
                    UnlockedTryToSendWaitingDataThatDependOnAccount();
                }
                else
                    m_notSentObjectStorage.EndSnapshot(Topic.ID.Accounts);
            }
        }

        public void SendOrder(OrderData value)
        {
            lock (m_synchronizer)
            {
                // Orders wait until the application is ready and the account history has ended.
                // Positions and executions wait for the same two conditions.
                if (CanSendOrders)
                    SendOrderToAdaptor(value);
                else
                    m_notSentObjectStorage.Add(Topic.ID.Orders, value);
            }
        }

        public void EndOrderHistory()
        {
            lock (m_synchronizer)
            {
                if (CanSendOrders)
                    m_plugin.OnEndSnapshot(PluginTopic.ORDER);
                else
                    m_notSentObjectStorage.EndSnapshot(Topic.ID.Orders);
            }
        }

        public void SendPosition(PositionData value)
        {
            lock (m_synchronizer)
            {
                if (CanSendPositions)
                    SendPositionToAdaptor(value);
                else
                    m_notSentObjectStorage.Add(Topic.ID.Positions, value);
            }
        }

        public void EndPositionHistory()
        {
            lock (m_synchronizer)
            {
                if (CanSendPositions)
                    m_plugin.OnEndSnapshot(PluginTopic.POSITION);
                else
                    m_notSentObjectStorage.EndSnapshot(Topic.ID.Positions);
            }
        }

        public void SendExecution(ExecutionData value)
        {
            lock (m_synchronizer)
            {
                if (CanSendExecutions)
                    SendExecutionToAdaptor(value);
                else
                    m_notSentObjectStorage.Add(Topic.ID.Executions, value);
            }
        }

        public void EndExecutionHistory()
        {
            lock (m_synchronizer)
            {
                if (CanSendExecutions)
                    m_plugin.OnEndSnapshot(PluginTopic.EXECUTION);
                else
                    m_notSentObjectStorage.EndSnapshot(Topic.ID.Executions);
            }
        }

        public void SetCustomLogsDirectory(string Value)
        {
            m_customLogsDirectory = Value;
        }
        #endregion

        #region Adaptor side
        /// <summary>
        /// Called by the adapter once the plug-in is connected: the application is ready for the histories.
        /// </summary>
        public void InitiateDataRequests()
        {
            // Sets all four readiness flags before flushing. Accounts become sendable at once,
            // while the dependent topics still wait for the account history to end.
            lock (m_synchronizer)
            {
                m_applicationReadyToReceiveAccounts = true;
                m_applicationReadyToReceiveOrders = true;
                m_applicationReadyToReceivePositions = true;
                m_applicationReadyToReceiveExecutions = true;
                // This call is made while the lock is held. PerformDeferredActions takes the lock
                // again, which Monitor allows on the same thread.
                PerformDeferredActions();
            }
        }

        /// <summary>
        /// Example: two accounts, their end of history and three orders all arrive before
        /// InitiateDataRequests, so all are held. The account flush forwards both accounts, removes
        /// the entry and calls EndAccountHistory. That call now ends the snapshot, marks the
        /// history complete and forwards the three orders, plus their end of history if one was
        /// stored. The second call below then finds no stored entries and forwards nothing.
        /// </summary>
        public void PerformDeferredActions()
        {
            lock (m_synchronizer)
            {
                // Accounts go first, because flushing them can complete the account history that
                // the dependent topics wait for.
                UnlockedTryToSendWaitingAccounts();
                UnlockedTryToSendWaitingDataThatDependOnAccount();
            }
        }

        void SendAccountToAdaptor(AccountData value)
        {
            // The validator learns each account before the sink sees it. Positions are registered
            // the same way; orders and executions are not registered.
            m_validator.AddAccount(value);
            m_plugin.OnRecord(PluginTopic.ACCOUNT, value);
        }

        void SendOrderToAdaptor(OrderData value)
        {
            m_plugin.OnRecord(PluginTopic.ORDER, value);
        }

        void SendPositionToAdaptor(PositionData value)
        {
            m_validator.AddPosition(value);
            m_plugin.OnRecord(PluginTopic.POSITION, value);
        }

        void SendExecutionToAdaptor(ExecutionData value)
        {
            m_plugin.OnRecord(PluginTopic.EXECUTION, value);
        }
        #endregion

        #region Private

        PluginDataConverter Converter()
        {
            return m_converter;
        }

        /// <summary>
        /// Runs without taking the lock; every caller shown here already holds m_synchronizer.
        /// </summary>
        void UnlockedTryToSendWaitingDataThatDependOnAccount()
        {
            UnlockedTryToSendWaitingOrders();
            UnlockedTryToSendWaitingPositions();
            UnlockedTryToSendWaitingExecutions();
        }

        void UnlockedTryToSendWaitingOrders()
        {
            if (CanSendOrders)
            {
                // EndOrderHistory is passed as the snapshot sender. It re-enters the lock and,
                // because CanSendOrders is now true, sends the order end-of-snapshot to the sink.
                m_notSentObjectStorage.SendAllOfType<OrderData>
                    (Topic.ID.Orders, SendOrderToAdaptor, EndOrderHistory);
            }
        }

        void UnlockedTryToSendWaitingPositions()
        {
            if (CanSendPositions)
            {
                m_notSentObjectStorage.SendAllOfType<PositionData>
                    (Topic.ID.Positions, SendPositionToAdaptor, EndPositionHistory);
            }
        }

        void UnlockedTryToSendWaitingExecutions()
        {
            if (CanSendExecutions)
            {
                m_notSentObjectStorage.SendAllOfType<ExecutionData>
                    (Topic.ID.Executions, SendExecutionToAdaptor, EndExecutionHistory);
            }
        }

        void UnlockedTryToSendWaitingAccounts()
        {
            // Checks the flag directly, which is the same value CanSendAccounts returns.
            if (m_applicationReadyToReceiveAccounts)
            {
                m_notSentObjectStorage.SendAllOfType<AccountData>
                    (Topic.ID.Accounts, SendAccountToAdaptor, EndAccountHistory);
            }
        }

        bool CanSendOrders
        {
            // U1 marshals each of these gate values as a one-byte bool.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_applicationReadyToReceiveOrders && m_accountHistoryCompleted; }
        }
        bool CanSendPositions
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_applicationReadyToReceivePositions && m_accountHistoryCompleted; }
        }
        bool CanSendExecutions
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_applicationReadyToReceiveExecutions && m_accountHistoryCompleted; }
        }
        bool CanSendAccounts
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_applicationReadyToReceiveAccounts; }
        }
        #endregion

        /// <summary>
        /// Guards the readiness flags, m_accountHistoryCompleted and the storage. The symbol,
        /// quote, depth and message senders do not take it.
        /// </summary>
        object m_synchronizer;

        PluginDataConverter m_converter;
        PluginDataValidator m_validator;
        /// <summary>
        /// Holds the records of each topic for as long as that topic is not yet sendable.
        /// </summary>
        NotSentObjectStorage m_notSentObjectStorage;

        IDataRequestSink m_plugin;

        bool m_hostAttached;

        /// <summary>
        /// Set by EndAccountHistory once accounts are sendable, and cleared by any non-Connected
        /// state. It gates orders, positions and executions.
        /// </summary>
        bool m_accountHistoryCompleted;
        bool m_readyToContinueConnectingAfterReceivingAccounts;

        /// <summary>
        /// Default used for ConnectionStateData.DataStreamingSupported when the plug-in leaves it
        /// null.
        /// </summary>
        bool m_dataStreamingSupported;
        string m_customLogsDirectory;

        /// <summary>
        /// Set only by InitiateDataRequests, and cleared together with the account-history flag on
        /// a non-Connected state.
        /// </summary>
        bool m_applicationReadyToReceiveOrders;
        bool m_applicationReadyToReceivePositions;
        bool m_applicationReadyToReceiveExecutions;
        bool m_applicationReadyToReceiveAccounts;
    }

    /// <summary>
    /// Receives the exceptions that the plug-in throws while the host runs it.
    /// </summary>
    interface IUnhandledExceptionSink
    {
        void OnUnexpectedException(Exception exception);
    }

    unsafe partial class UnhandledExceptionHook
    {
        /// <summary>
        /// Each handler field keeps the exact delegate that was subscribed, so uninstalling removes
        /// that same instance. A non-null field also marks that part as installed.
        /// </summary>
        private static UnhandledExceptionEventHandler s_unhandledExceptionEventHandler;
        private static ThreadExceptionEventHandler s_winFormsExceptionEventHandler;
        private static IUnhandledExceptionSink s_unhandledExceptionSink;

        /// <summary>
        /// Safe to call repeatedly: each install step returns early when its handler is already
        /// stored, so no handler is subscribed twice.
        /// </summary>
        public static void InstallHook()
        {
            InstallCommonHook();
            InstallWinFormsHook();

        }
        public static void UninstallHook()
        {
            UninstallCommonHook();
            UninstallWinFormsHook();
        }

        public static IUnhandledExceptionSink UnhandledExceptionSink()
        {
            return s_unhandledExceptionSink;
        }

        public static void SetUnhandledExceptionSink(IUnhandledExceptionSink pUnhandledExceptionSink)
        {
            s_unhandledExceptionSink = pUnhandledExceptionSink;
        }

        /// <summary>
        /// Reads the sink once into a local. When no sink is set, the exception is dropped.
        /// </summary>
        public static void SendUnexpectedExceptionToSink(Exception exception)
        {
            IUnhandledExceptionSink sink = s_unhandledExceptionSink;
            if (sink != null)
                sink.OnUnexpectedException(exception);
        }

        private static void UnhandledExceptionEventHook(Object sender, UnhandledExceptionEventArgs args)
        {
            // The AppDomain event carries the exception as an object, so it is cast before being
            // forwarded.
            SendUnexpectedExceptionToSink((System.Exception)args.ExceptionObject);
        }

        private static void ThreadExceptionEventHook(Object sender, ThreadExceptionEventArgs args)
        {
            // Handles exceptions that Windows Forms reports through Application.ThreadException.
            SendUnexpectedExceptionToSink(args.Exception);
        }

        private static void InstallCommonHook()
        {
            if (s_unhandledExceptionEventHandler != null)
                return;

            s_unhandledExceptionEventHandler = new UnhandledExceptionEventHandler(UnhandledExceptionEventHook);
            AppDomain.CurrentDomain.UnhandledException += s_unhandledExceptionEventHandler;
        }

        private static void InstallWinFormsHook()
        {
            if (s_winFormsExceptionEventHandler != null)
                return;

            s_winFormsExceptionEventHandler = new ThreadExceptionEventHandler(ThreadExceptionEventHook);
            Application.ThreadException += s_winFormsExceptionEventHandler;
        }

        private static void UninstallCommonHook()
        {
            if (s_unhandledExceptionEventHandler == null)
                return;

            AppDomain.CurrentDomain.UnhandledException -= s_unhandledExceptionEventHandler;
            // Clearing the field lets a later InstallHook subscribe again.
            s_unhandledExceptionEventHandler = null;
        }

        private static void UninstallWinFormsHook()
        {
            if (s_winFormsExceptionEventHandler == null)
                return;

            Application.ThreadException -= s_winFormsExceptionEventHandler;
            s_winFormsExceptionEventHandler = null;
        }

    }
}
