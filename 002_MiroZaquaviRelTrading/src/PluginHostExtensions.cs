/*
 * Convenience extensions over IPluginHost. They wrap plain values into record objects, or send a
 * sequence item by item through the host's single-record methods.
 */
using System.Collections.Generic;

namespace MiroZa.quaviRel.Trading
{
    public static class PluginHostExtensions
    {
        public static void SendConnectionState(this IPluginHost Host, ConnectionState State)
        {
            // Through ConnectionStateData's constructor chain, the text becomes State.ToString()
            // and the environment becomes Live.
            Host.SendConnectionState(new ConnectionStateData(State));
        }

        public static void SendMessage(this IPluginHost Host, string Message, params object[] Args)
        {
            // Message is a composite format string, so ("Filled {0} of {1}", 5, 10) sends "Filled
            // 5 of 10". Literal braces must be doubled, or string.Format throws FormatException.
            Host.SendMessage(new MessageData(string.Format(Message, Args)));
        }

        public static void SendOrders(this IPluginHost Host, IEnumerable<OrderData> Orders)
        {
            // Orders go one at a time in enumeration order, and a null sequence throws before
            // anything is sent.
            foreach (OrderData Order in Orders)
                Host.SendOrder(Order);
        }

        public static void SendPositions(this IPluginHost Host, IEnumerable<PositionData> Positions)
        {
            foreach (PositionData Position in Positions)
                Host.SendPosition(Position);
        }

        public static void SendExecutions(this IPluginHost Host, IEnumerable<ExecutionData> Executions)
        {
            foreach (ExecutionData Execution in Executions)
                Host.SendExecution(Execution);
        }

        public static void SendAccounts(this IPluginHost Host, IEnumerable<AccountData> Accounts)
        {
            foreach (AccountData Account in Accounts)
                Host.SendAccount(Account);
        }

        public static void EndOfAllHistory(this IPluginHost Host)
        {
            // Closes the four histories in a fixed order: accounts, orders, positions, then
            // executions.
            Host.EndAccountHistory();
            Host.EndOrderHistory();
            Host.EndPositionHistory();
            Host.EndExecutionHistory();
        }
    }
}
