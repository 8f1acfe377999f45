/*
 * Converts orders between the BranoVex broker model and the MiroZa.quaviRel.Trading model, in both
 * directions. Switches map states, order types and time-in-force values, and throw
 * ArgumentOutOfRangeException on any value they do not map. ToOrderData builds an OrderData from a
 * broker order and its account. The account's hedging flag decides both the order action and
 * whether a position id is looked up. Price reads the relevant price back by converting the order
 * type to the broker enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BranoVex;
using MiroZa.quaviRel.Trading;
using Account = BranoVex.Account;
using Order = BranoVex.Order;
using OrderState = MiroZa.quaviRel.Trading.OrderState;
using OrderType = MiroZa.quaviRel.Trading.OrderType;

namespace VelraNor
{
    internal static class OrderExtensions
    {
        /// <summary>
        /// Collapses broker states into three. Every pending, partial or change-related state
        /// counts as Working, including ChangeRejected and Changed. Executed becomes Filled, and
        /// Cancelled and Rejected both become Canceled, so a rejected order looks the same as a
        /// cancelled one afterwards.
        /// </summary>
        public static OrderState ToOrderState(this BranoVex.OrderState state)
        {
            switch (state)
            {
                case BranoVex.OrderState.Created:
                case BranoVex.OrderState.InProcess:
                case BranoVex.OrderState.Waiting:
                case BranoVex.OrderState.Executing:
                case BranoVex.OrderState.PartialyExecuted:
                case BranoVex.OrderState.PendingCancelled:
                case BranoVex.OrderState.PendingChange:
                case BranoVex.OrderState.ChangeRejected:
                    return OrderState.Working;
                case BranoVex.OrderState.Executed:
                    return OrderState.Filled;
                case BranoVex.OrderState.Cancelled:
                case BranoVex.OrderState.Rejected:
                    return OrderState.Canceled;
                case BranoVex.OrderState.Changed:
                    return OrderState.Working;

                default:
                    throw new ArgumentOutOfRangeException("state", string.Format("Unknown state: {0}", state));
            }
        }

        public static OrderType ToOrderType(this BranoVex.OrderType orderType)
        {
            switch (orderType)
            {
                case BranoVex.OrderType.Market:
                    return new OrderType(StandardOrderType.Market);
                case BranoVex.OrderType.Limit:
                    return new OrderType(StandardOrderType.Limit);
                case BranoVex.OrderType.Stop:
                    return new OrderType(StandardOrderType.Stop);
                default:
                    throw new ArgumentOutOfRangeException("orderType");
            }
        }

        public static OrderExpiry ToOrderExpiry(this BranoVex.OrderTIF orderTIF)
        {
            switch (orderTIF)
            {
                case BranoVex.OrderTIF.DAY:
                    return OrderExpiry.DayOrder;
                case BranoVex.OrderTIF.GTC:
                    return OrderExpiry.GoodTillCancel;
                case BranoVex.OrderTIF.FOK:
                    return OrderExpiry.FillOrKill;
                case BranoVex.OrderTIF.IOC:
                    return OrderExpiry.ImmediateOrCancel;
                case BranoVex.OrderTIF.GTD:
                    return OrderExpiry.GoodTillDate;
                default:
                    throw new ArgumentOutOfRangeException("orderTIF");
            }
        }

        /// <summary>
        /// This is not a full inverse of ToOrderExpiry. FillOrKill has no case here and throws,
        /// even though the reverse mapping produces it.
        /// </summary>
        public static BranoVex.OrderTIF ToOrderTIF(this OrderExpiry expiry)
        {
            switch (expiry)
            {
                case OrderExpiry.GoodTillDate:
                    return BranoVex.OrderTIF.GTD;
                case OrderExpiry.DayOrder:
                    return BranoVex.OrderTIF.DAY;
                case OrderExpiry.ImmediateOrCancel:
                    return BranoVex.OrderTIF.IOC;
                case OrderExpiry.GoodTillCancel:
                    return BranoVex.OrderTIF.GTC;
                default:
                    throw new ArgumentOutOfRangeException("expiry");
            }
        }

        /// <summary>
        /// Returns true only for a non-null Sell or BuyToCover. Null and opening actions give
        /// false. On a non-hedging account ToAction yields Sell for every sell, so such orders
        /// count as closing here.
        /// </summary>
        public static bool ClosingPositionAction(this OrderAction? action)
        {
            return action != null && (action == OrderAction.Sell || action == OrderAction.BuyToCover);
        }

        /// <summary>
        /// Casts the wrapper's Value to StandardOrderType, so only Market, Limit and Stop map back.
        /// Any other value throws.
        /// </summary>
        public static BranoVex.OrderType ToJALMEREXOrderType(this OrderType orderType)
        {
            var standardOrderType = (StandardOrderType)orderType.Value;
            switch (standardOrderType)
            {
                case StandardOrderType.Market:
                    return BranoVex.OrderType.Market;
                case StandardOrderType.Limit:
                    return BranoVex.OrderType.Limit;
                case StandardOrderType.Stop:
                    return BranoVex.OrderType.Stop;
                default:
                    throw new ArgumentOutOfRangeException("orderType");
            }
        }

        public static OrderData ToOrderData(this BranoVex.Order order, Account account)
        {
            // Stays null on non-hedging accounts, which leaves PositionId null.
            BranoVex.IPosition position = null;
            if (account.IsHedgingAccount)
            {
                // Matches on the position's displayed id against the order's trade id.
                // SingleOrDefault throws if more than one position matches, and gives null if none
                // does.
                position = account.PositionsStorage.Positions.SingleOrDefault(p => p.DisplayedId == order.TradeId);
            }

            // The OrderData id combines the account id with the broker order id, while BrokerID
            // keeps the raw broker id. PositionId is built the same way from the trade id, but
            // only when a matching position was found.
            return new OrderData(account.AccountID + order.Id, order.Symbol)
                   {
                       Account = order.Account,
                       Action = ToAction(order, account),
                       AveragePrice = order.AvergagePrice,
                       BrokerID = order.Id,
                       FilledQuantity = order.FilledQuantity,
                       LimitPrice = order.LimitPrice,
                       OrderExpiry = ToOrderExpiry(order.TIF),
                       StopPrice = order.StopPrice,
                       State = ToOrderState(order.Status),
                       Time = order.Time,
                       TotalQuantity = order.TotalQuantity,
                       PositionId = position == null ? null : account.AccountID + order.TradeId,
                       Type = ToOrderType(order.Type),
                   };
        }

        /// <summary>
        /// Non-hedging accounts only distinguish buy from sell. Hedging accounts also use the Open
        /// flag. A buy that opens is Buy and a buy that closes is BuyToCover. A sell that opens is
        /// SellShort and a sell that closes is Sell.
        /// </summary>
        private static OrderAction ToAction(Order order, Account account)
        {
            if (!account.IsHedgingAccount)
            {
                return order.Buy ? OrderAction.Buy : OrderAction.Sell;
            }

            if (order.Buy)
            {
                return order.Open ? OrderAction.Buy : OrderAction.BuyToCover;
            }
            return order.Open ? OrderAction.SellShort : OrderAction.Sell;
        }

        public static IEnumerable<OrderData> ToOrderData(this IEnumerable<BranoVex.Order> orders, Account account)
        {
            // Select is deferred. Each conversion, including its position lookup, runs when the
            // result is enumerated, and runs again on every re-enumeration.
            return orders.Select(order => order.ToOrderData(account));
        }

        /// <summary>
        /// Market orders carry no price, so they return null. Limit orders return LimitPrice and
        /// stop orders return StopPrice. Other types throw inside ToJALMEREXOrderType before this
        /// default is reached.
        /// </summary>
        public static double? Price(this OrderData orderData)
        {
            switch (orderData.Type.ToJALMEREXOrderType())
            {
                case BranoVex.OrderType.Market:
                    return null;
                case BranoVex.OrderType.Limit:
                    return orderData.LimitPrice;
                case BranoVex.OrderType.Stop:
                    return orderData.StopPrice;
                default:
                    throw new ArgumentOutOfRangeException("orderData");
            }
        }
    }
}
