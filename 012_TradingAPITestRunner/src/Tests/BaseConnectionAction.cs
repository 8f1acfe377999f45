/*
 * Waits, within the configured timeout, until the connection reports the given state.
 */
using MiroZa.quaviRel.Trading;

namespace TradingAPITestRunner.Tests
{
    public class BaseConnectionAction : BaseTestAction
    {
        protected static void VerifyState(ConnectionState value)
        {
            Ensure(() => Connection.State == value, string.Format("connection state to become '{0}'", value));
        }
    }
}
