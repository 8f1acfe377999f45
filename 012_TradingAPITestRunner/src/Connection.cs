/*
 * Wraps a ManagedPluginHost and the plug-in adapter it loads, tracking the connection state.
 * Instances come only from CreateInstance; LoadPlugin must run before Plugin and
 * DataStreamingSupported are set, and DestroyInstance unhooks the handlers and frees the plug-in.
 * State starts Disconnected, follows the adapter's state events, turns InternalError on a host
 * error and returns to Disconnected on destroy.
 */
using System;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;

namespace TradingAPITestRunner
{
    /// <summary>
    /// Joins a plug-in host and the adapter its LoadPlugin returns. The state follows the plug-in's
    /// connection state events and becomes InternalError on an unexpected error of the host.
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// Host events are hooked here, before any plug-in loads, so errors raised during
        /// LoadPlugin already reach UnexpectedError.
        /// </summary>
        Connection(ManagedPluginHost.ManagedPluginHost host)
        {
            Host = host;
            State = ConnectionState.Disconnected;
            Host.UnexpectedError += OnUnexpectedError;
            Host.EventLogMessage += OnEventLogMessage;
        }

        public static Connection CreateInstance(string pluginDirectory)
        {
            // Each call creates a new host for the given directory.
            return CreateInstance(new ManagedPluginHost.ManagedPluginHost(pluginDirectory));
        }

        public static Connection CreateInstance(ManagedPluginHost.ManagedPluginHost host)
        {
            return new Connection(host);
        }

        public ManagedPluginHost.ManagedPluginHost Host { get; private set; }
        public IEldarelPluginAdapter Plugin { get; private set; }
        public ConnectionState State { get; private set; }
        public bool DataStreamingSupported { get; private set; }

        public event Action<UnexpectedException> UnexpectedError;
        public event Action<string> EventLogMessage;

        public void LoadPlugin()
        {
            Plugin = Host.LoadPlugin();
            DataStreamingSupported = Host.LoadPluginInfo().dataStreamingSupported;
            // State stays Disconnected until the adapter raises its first state event.
            Plugin.OnConnectionStateEventHandler += OnConnectionState;
        }

        public void DetachUnhandledExceptionHandler()
        {
            // After this, host errors neither set InternalError nor reach UnexpectedError.
            Host.UnexpectedError -= OnUnexpectedError;
        }

        public void DestroyInstance()
        {
            DetachUnhandledExceptionHandler();
            Host.EventLogMessage -= OnEventLogMessage;
            if (Plugin != null)
            {
                Plugin.OnConnectionStateEventHandler -= OnConnectionState;
                Plugin = null;
                // The handler is removed and the reference dropped before the host frees the
                // plug-in.
                Host.FreePlugin();
            }
            State = ConnectionState.Disconnected;
        }

        void OnConnectionState(ConnectionState state)
        {
            State = state;
        }

        void OnUnexpectedError(UnexpectedException exception)
        {
            // Set before the event is raised, so handlers already see InternalError.
            State = ConnectionState.InternalError;
            if (UnexpectedError != null)
                UnexpectedError(exception);
        }

        void OnEventLogMessage(string message)
        {
            if (EventLogMessage != null)
                EventLogMessage(message);
        }
    }
}
