/*
 * Changes a waiting order's price and quantity; answers when the changed order row arrives.
 */
using fxcore2;

namespace BranoVex.Operations
{
    internal sealed class ChangeOrderOperation : ExistingOrderOperation
    {
        private readonly ChangeOrderArgs changeOrderArgs;

        public ChangeOrderOperation(O2GSession session, OrdersTableEventsDispatcher ordersTableEventsDispatcher,
                                    ChangeOrderArgs changeOrderArgs, string orderId, string account)
            : base(session, ordersTableEventsDispatcher, orderId)
        {
            // Kept for SendRequest, which runs only when Execute is called.
            this.changeOrderArgs = changeOrderArgs;
        }

        protected override string SendRequest()
        {
            // Price and quantity change in one request; the returned request ID is what the base
            // class waits for on the order row.
            return Session.changeOrder(OrderId, changeOrderArgs.NewPrice, changeOrderArgs.Quantity);
        }
    }
}
