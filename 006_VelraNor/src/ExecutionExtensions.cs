/*
 * Converts a broker Execution into host ExecutionData.
 */
using System.Globalization;
using BranoVex;
using MiroZa.quaviRel.Trading;

namespace VelraNor
{
    internal static class ExecutionExtensions
    {
        public static ExecutionData ToExecutionData(this Execution execution)
        {
            // The id is the order id followed by the time of day in milliseconds, so order "42" at
            // 00:00:01.5 gives "421500"; Order is Account plus OrderId, the host order key.
            string millis = System.DateTime.Now.TimeOfDay.TotalMilliseconds.ToString(CultureInfo.InvariantCulture);
            return new ExecutionData(execution.OrderId + millis, execution.Symbol)
                   {
                       Account = execution.Account,
                       Buy = execution.Buy,
                       Order = execution.Account + execution.OrderId,
                       Symbol = execution.Symbol,
                       Quantity = execution.Quantity,
                       Price = execution.Price,
                       Time = execution.Time
                   };
        }
    }
}
