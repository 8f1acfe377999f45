/*
 * Sends a new order for one account and answers once the order row of its request arrives, with
 * the order's future ID, or with the request's error. Answers come on the synchronization context
 * captured at construction. A closing order names its trade through PositionId, which is the
 * account ID followed by the trade ID.
 */
using System.Linq;
using System.Threading;
using BranoVex.Extensions;
using fxcore2;

namespace BranoVex.Operations
{
    internal sealed class PlaceOrderOperation : IOperation
    {
        /// <summary>
        /// Captured when the operation is built, so it must be constructed on a thread whose
        /// SynchronizationContext.Current is set; OnRequestFailed posts to it.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;
        private readonly PlaceOrderArgs placeOrderArgs;
        private readonly O2GSession session;
        private readonly OrdersTableEventsDispatcher ordersTableEventsDispatcher;
        private readonly string account;
        private IOperationResultListener resultListener;
        private string requestId;

        public PlaceOrderOperation(PlaceOrderArgs placeOrderArgs, O2GSession session,
                                   OrdersTableEventsDispatcher ordersTableEventsDispatcher, string account)
        {
            this.placeOrderArgs = placeOrderArgs;
            this.session = session;
            this.ordersTableEventsDispatcher = ordersTableEventsDispatcher;
            this.account = account;
        }

        public void Execute(IOperationResultListener resultListener)
        {
            // Both handlers are attached before the order is sent and stay attached, even after an
            // answer, until Dispose removes them.
            this.resultListener = resultListener;
            ordersTableEventsDispatcher.OrderRowCreating += OnOrderRowCreating;
            session.RequestFailed += OnRequestFailed;

            // First throws InvalidOperationException when no offer carries the symbol; the
            // handlers are already attached by then, so Dispose is still needed.
            var offer = session.OffersAsEnumerable().First(row => row.Instrument == placeOrderArgs.Symbol);
            // A closing order with a PositionId names its trade by the part after the account ID:
            // account "123" and PositionId "123456" give trade "456". Opening orders and empty
            // PositionIds send null, and a PositionId shorter than the account ID makes Substring
            // throw.
            var tradeId = placeOrderArgs.Open || string.IsNullOrEmpty(placeOrderArgs.PositionId)
                          ? null
                          : placeOrderArgs.PositionId.Substring(account.Length);
            // The returned request ID is what both handlers match against; a missing Price is sent
            // as 0, and the time in force as the enum member's name, such as "GTC".
            requestId = session.createOrder(account, offer.OfferID, placeOrderArgs.BuySell, OrderTypeCode(),
                                            placeOrderArgs.Quantity, placeOrderArgs.Price ?? 0,
                                            placeOrderArgs.OrderTIF.ToString(), tradeId);
        }

        public void Dispose()
        {
            session.RequestFailed -= OnRequestFailed;
            ordersTableEventsDispatcher.OrderRowCreating -= OnOrderRowCreating;
        }

        /// <summary>
        /// Open picks the entry form of each code: Limit gives "LE" or "L", Stop gives "SE" or "S",
        /// and Market, or any other value, gives "OM" or "CM".
        /// </summary>
        private string OrderTypeCode()
        {
            switch (placeOrderArgs.OrderType)
            {
                case OrderType.Limit:
                    return placeOrderArgs.Open ? "LE" : "L";
                case OrderType.Stop:
                    return placeOrderArgs.Open ? "SE" : "S";
                default:
                    return placeOrderArgs.Open ? "OM" : "CM";
            }
        }

        /// <summary>
        /// Rows of other requests are ignored. Success is reported directly on the thread that
        /// raises the event, not through the captured context as failures are.
        /// </summary>
        private void OnOrderRowCreating(object sender, OnOrderRowEventEventArgs eventArgs)
        {
            if (eventArgs.Row.RequestID == requestId)
            {
                resultListener.OnSuccess(this, Order.GetIdForFutureOrder(eventArgs.Row));
            }
        }

        private void OnRequestFailed(object sender, RequestFailedEventArgs eventArgs)
        {
            // The request ID check runs inside the posted callback, on the captured context.
            synchronizationContext.Post(
                state =>
                    {
                        if (eventArgs.RequestID == requestId)
                        {
                            resultListener.OnFail(this, eventArgs.Error.ParseJalmerexErrorMessage());
                        }
                    },
                null);
        }
    }
}
