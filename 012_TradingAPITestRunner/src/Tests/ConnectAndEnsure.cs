/*
 * Connects the plug-in and waits for the Connected state. The work is split into Begin and End so
 * a caller can act between issuing Connect and waiting for its result.
 */
using System.Diagnostics;
using MiroZa.quaviRel.Trading;

namespace TradingAPITestRunner.Tests
{
    public class ConnectAndEnsure : BaseConnectionAction
    {
        public static void Begin()
        {
            if (Connection.Plugin == null)
                Connection.LoadPlugin();

            IsTrue(Connection != null, "connection is expected to be initialized.");

            Trace.TraceInformation("Connecting...");

            VerifyState(ConnectionState.Disconnected);

            Connection.Plugin.Connect(TestConfig.ConnectionString);
        }

        public static void End()
        {
            try
            {
                VerifyState(ConnectionState.Connected);
            }
            catch (WaitConditionFailedException exception)
            {
                // A timeout is rethrown as the connection-specific exception, wrapping the
                // original one.
                throw new WaitForConnectedStateFailedException(exception);
            }

            Trace.TraceInformation("Connected (with data streaming {0}).", Connection.DataStreamingSupported ? "enabled" : "DISABLED");
        }

        public static void Do()
        {
            Begin();
            End();
        }
    }
}
