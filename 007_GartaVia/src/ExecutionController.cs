/*
 * Sends every fill of every order the client holds to the host as ExecutionData, then ends the
 * execution history; after SubscribeToUpdates, each new fill is forwarded.
 */
using GF.Api;
using GF.Api.Orders;
using GF.Api.Values.Orders;
using MiroZa.quaviRel.Trading;

namespace GartaVia
{
    sealed class ExecutionController : BaseController
    {
        public ExecutionController(IPluginHost pluginHost, IGFClient gfClient)
            : base(pluginHost, gfClient)
        {
        }

        protected override void SendHistory()
        {
            foreach (var order in m_gfClient.Orders.Get())
                foreach (var fill in order.Fills)
                    m_pluginHost.SendExecution(ToExecutionData(fill));
            m_pluginHost.EndExecutionHistory();
        }

        public override void SubscribeToUpdates()
        {
            m_gfClient.Orders.OrderFilled += (client, e) => m_pluginHost.SendExecution(ToExecutionData(e.Fill));
        }

        static ExecutionData ToExecutionData(Fill fill)
        {
            var order = fill.Order;
            // The record is keyed by the fill ID and contract symbol, and the rest comes from the
            // fill's order; Buy is true only for OrderSide.Buy, and any other side counts as a
            // sell.
            return new ExecutionData(fill.ID.ToString(), order.Contract.Symbol)
            {
                Account = order.Account.Spec,
                Quantity = fill.Quantity,
                Order = order.ID.ToString(),
                Exchange = order.Contract.Exchange.Name,
                Price = fill.Price,
                Buy = order.Side == OrderSide.Buy,
                Time = fill.Time
            };
        }
    }
}
