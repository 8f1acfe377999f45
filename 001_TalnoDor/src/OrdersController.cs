/*
 * Sends order requests from the plugin host to the shared WeltenoApiConnector, and turns line,
 * report and fill callbacks back into host updates. Creating the controller subscribes to orders
 * and executions. Connection.Orders, keyed by order number, holds each order's latest line and
 * report. Replace and cancel read from it, line updates add to it, and reports complete the
 * IMethodRequest carried as the report's context before the connector's context for that order is
 * reset.
 */
using com.omnesys.rapi;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;
using TalnoDor.ApiWrappers;
using System;

namespace TalnoDor
{
    class OrdersController
    {
        private IPluginHost m_pluginHost;
        /// <summary>
        /// Only ever incremented, so fills of the same order at the same price still get distinct
        /// execution ids.
        /// </summary>
        private long m_fillCount;

        public OrdersController(IPluginHost pluginHost)
        {
            m_pluginHost = pluginHost;

            var requestClient = WeltenoApiConnector.instance();
            requestClient.SubscribeOrders();
            requestClient.SubscribeOnExecutions();
        }

        public void PlaceOrder(OrderData orderData, IMethodRequest request)
        {
            WeltenoApiConnector.instance().PlaceOrder(Order.PlaceParams(orderData, request));
        }

        public void ReplaceOrder(OrderData orderData, IMethodRequest request)
        {
            // The indexer throws if no line update has stored this order number yet; CancelOrder
            // below depends on the same lookup.
            Order order = Connection.Orders[orderData.Id];
            WeltenoApiConnector.instance().ModifyOrder(order.ModifyParams(orderData, request));
        }

        public void CancelOrder(string orderId, IMethodRequest request)
        {
            Order order = Connection.Orders[orderId];
            WeltenoApiConnector.instance().CancelOrder(order.lineInfo.Account, orderId, request);
        }

        public void OnLineChanged(LineInfo info)
        {
            var orders = Connection.Orders;
            if (orders.ContainsKey(info.OrderNum))
            {
                orders[info.OrderNum].lineInfo = info;
                // The order goes to the host only while the connector returns no context for it.
                // OnReport resets that context after finishing a request, so later line updates
                // are forwarded.
                if (orders[info.OrderNum].IsValid() && WeltenoApiConnector.instance().OrderContext(info.OrderNum) == null)
                {
                    m_pluginHost.SendOrder(orders[info.OrderNum].ToOrderData());
                }
            }
            else
            {
                // A first line for an unknown order number creates the entry. OnReport can then
                // find it by the same key.
                Order order = new Order();
                order.lineInfo = info;
                orders[info.OrderNum] = order;

                if (order.IsValid() && WeltenoApiConnector.instance().OrderContext(info.OrderNum) == null)
                {
                    m_pluginHost.SendOrder(order.ToOrderData());
                }
            }
        }

        public void OnOrderSuccess(OrderStatusReport info)
        {
            OnReport(info, true);
        }

        public void OnOrderCanceled(OrderCancelReport info)
        {
            OnReport(info, true);
        }

        public void OnOrderRejected(OrderRejectReport info)
        {
            OnReport(info, false);
        }

        public void OnOrderFailed(OrderFailureReport info)
        {
            OnReport(info, false);
        }

        public void OnOrderModified(OrderModifyReport info)
        {
            OnReport(info, true);
        }

        public void OnOrderNotCancelled(OrderNotCancelledReport info)
        {
            OnReport(info, false);
        }

        public void OnOrderNotModified(OrderNotModifiedReport info)
        {
            OnReport(info, false);
        }

        public void OnOrderFilled(OrderFillReport info)
        {
            // A zero-size fill carries no execution and produces no host update or id.
            if (info.FillSize == 0)
            {
                return;
            }

            Contract contract = new Contract(info.Symbol, info.Exchange);

            // The execution id joins account id, contract, order number and a running fill count,
            // e.g. "A1" + "ESZ" + "_" + "17" + "_" + "3" gives "A1ESZ_17_3".
            string executionId = info.Account.AccountId + (string)contract + "_" + info.OrderNum + "_" + ++m_fillCount;
            // Ssboe is taken as whole seconds from the Unix epoch built below. Buy is true only
            // for BUY_SELL_TYPE_BUY, so any other side value counts as a sell.
            m_pluginHost.SendExecution(new ExecutionData(executionId, (string)contract)
            {
                Account = info.Account.AccountId,
                Buy = info.BuySellType == Constants.BUY_SELL_TYPE_BUY,
                Exchange = info.Exchange,
                Order = info.OrderNum,
                Price = info.FillPrice,
                Quantity = info.FillSize,
                Time = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(info.Ssboe)
            });
        }

        private void OnReport(OrderReport info, bool success)
        {
            // A report without an IMethodRequest context, or for an order number not yet in
            // Connection.Orders, is ignored and its text is not stored.
            IMethodRequest request = info.Context as IMethodRequest;
            var orders = Connection.Orders;
            if (orders.ContainsKey(info.OrderNum) && request != null)
            {
                orders[info.OrderNum].orderInfo = info;
                if (success) request.Succeeded(info.OrderNum);
                else request.Failed(info.Text);
                // Clearing the context lets OnLineChanged send later line updates for this order
                // to the host.
                WeltenoApiConnector.instance().ResetOrderContext(info.OrderNum);
            }
        }
    }
}
