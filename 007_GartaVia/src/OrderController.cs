/*
 * Order history goes to the host once, and afterwards each state change resends the order. Place,
 * replace and cancel all go through Answer, which queues the work on the client's thread and turns
 * a returned ID into Succeeded and an exception into Failed.
 */
using GF.Api;
using GF.Api.Orders;
using GF.Api.Values.Orders;
using MiroZa.quaviRel.Trading;
using System;
using System.Linq;

namespace GartaVia
{
    /// <summary>
    /// Sends the orders to the host and places, replaces and cancels them with the broker. Each
    /// request is answered on the API thread: Succeeded with the order's id, or Failed with the
    /// broker's reason.
    /// </summary>
    sealed class OrderController : BaseController
    {
        public OrderController(IPluginHost pluginHost, IGFClient gfClient)
            : base(pluginHost, gfClient)
        {
        }

        protected override void SendHistory()
        {
            foreach (var order in m_gfClient.Orders.Get())
                m_pluginHost.SendOrder(ToOrderData(order));
            m_pluginHost.EndOrderHistory();
        }

        public override void SubscribeToUpdates()
        {
            m_gfClient.Orders.OrderStateChanged += (client, e) => m_pluginHost.SendOrder(ToOrderData(e.Order));
        }

        public void PlaceOrderAsync(OrderData order, IMethodRequest request)
        {
            // The account is looked up by Spec and is null when none matches. The broker's order
            // type is the host type's Value cast to the broker enum, so the two must share
            // numbering. ToSide runs inside the operation, so a missing action ends as Failed with
            // its message.
            Answer(request, () => m_gfClient.Orders.SendOrder(new OrderDraft
            {
                Account = m_gfClient.Accounts.Get().FirstOrDefault(a => a.Spec == order.Account),
                Contract = m_gfClient.Contracts.Get(order.Symbol),
                Side = ToSide(order.Action),
                Type = (GF.Api.Values.Orders.OrderType)order.Type.Value,
                Quantity = order.TotalQuantity,
                LimitPrice = order.LimitPrice,
                StopPrice = order.StopPrice
            }).ID.ToString());
        }

        public void ReplaceOrderAsync(OrderData order, IMethodRequest request)
        {
            Answer(request, () =>
            {
                // A non-numeric Id makes int.Parse throw, which Answer reports as Failed; on
                // success the answer is the ID that was passed in.
                m_gfClient.Orders.ModifyOrder(int.Parse(order.Id), order.TotalQuantity, order.LimitPrice, order.StopPrice);
                return order.Id;
            });
        }

        public void CancelOrderAsync(string orderId, IMethodRequest request)
        {
            Answer(request, () =>
            {
                m_gfClient.Orders.CancelOrder(int.Parse(orderId));
                return orderId;
            });
        }

        /// <summary>
        /// The operation and both answers run on the client's API thread inside BeginInvoke.
        /// Succeeded is called outside the try, so an exception thrown by Succeeded itself is not
        /// turned into Failed.
        /// </summary>
        void Answer(IMethodRequest request, Func<string> operation)
        {
            m_gfClient.Threading.BeginInvoke(delegate
            {
                string orderId;
                try
                {
                    orderId = operation();
                }
                catch (Exception e)
                {
                    request.Failed(e.Message);
                    return;
                }
                request.Succeeded(orderId);
            });
        }

        /// <summary>
        /// BuyToCover counts as a buy and SellShort as a sell; a null or any other action throws.
        /// </summary>
        static OrderSide ToSide(OrderAction? action)
        {
            switch (action)
            {
                case OrderAction.Buy:
                case OrderAction.BuyToCover:
                    return OrderSide.Buy;
                case OrderAction.Sell:
                case OrderAction.SellShort:
                    return OrderSide.Sell;
                default:
                    throw new ArgumentException("The order has no action");
            }
        }

        static OrderData ToOrderData(Order order)
        {
            // The broker's order ID serves as both the record ID and BrokerID. The state is
            // Working for Working, Filled for Completed and Canceled for every other status; a
            // side other than Buy becomes Sell; AveragePrice stays null until some quantity is
            // filled.
            return new PluginOrderData(order.ID.ToString(), order.Contract.Symbol)
            {
                BrokerID = order.ID.ToString(),
                Account = order.Account.Spec,
                Type = new MiroZa.quaviRel.Trading.OrderType(order.Type),
                TotalQuantity = order.Quantity,
                FilledQuantity = order.FilledQuantity,
                State = order.State == OrderStatus.Working ? MiroZa.quaviRel.Trading.OrderState.Working
                    : order.State == OrderStatus.Completed ? MiroZa.quaviRel.Trading.OrderState.Filled
                    : MiroZa.quaviRel.Trading.OrderState.Canceled,
                Action = order.Side == OrderSide.Buy ? OrderAction.Buy : OrderAction.Sell,
                LimitPrice = order.LimitPrice,
                StopPrice = order.StopPrice,
                AveragePrice = order.FilledQuantity > 0 ? order.AverageFillPrice : (double?)null
            };
        }
    }
}
