/*
 * Cancels a waiting order; answers when the cancelled order row arrives.
 */
using fxcore2;

namespace BranoVex.Operations
{
    internal sealed class CancelOrderOperation : ExistingOrderOperation
    {
        public CancelOrderOperation(O2GSession session, OrdersTableEventsDispatcher ordersTableEventsDispatcher,
                                    IOperationResultListener resultListener, string orderId, string account)
            : base(session, ordersTableEventsDispatcher, orderId)
        {
        }

        protected override string SendRequest()
        {
            // deleteOrder returns the request ID that ExistingOrderOperation matches against order
            // rows and failure events.
            return Session.deleteOrder(OrderId);
        }
    }
}
