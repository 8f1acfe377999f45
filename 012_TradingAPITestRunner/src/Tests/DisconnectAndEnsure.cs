/*
 * Disconnects and waits for the Disconnected state. It fails unless the connection is Connected
 * beforehand, and both waits use the configured timeout.
 */
using System.Diagnostics;
using MiroZa.quaviRel.Trading;

namespace TradingAPITestRunner.Tests
{
    public class DisconnectAndEnsure : BaseConnectionAction
    {
        public static void Do()
        {
            IsTrue(Connection != null, "connection is expected to be initialized.");

            Trace.TraceInformation("Disconnecting...");

            VerifyState(ConnectionState.Connected);

            Connection.Plugin.Disconnect();

            VerifyState(ConnectionState.Disconnected);

            Trace.TraceInformation("Disconnected.");
        }
    }
}
