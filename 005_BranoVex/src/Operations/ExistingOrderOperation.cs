/*
 * Common part of the operations on an existing order: sends the request, then answers once the
 * order row that the request changed arrives, with the order's ID, or with the request's error.
 * Answers come on the synchronization context captured at construction.
 */
using System.Threading;
using BranoVex.Extensions;
using fxcore2;

namespace BranoVex.Operations
{
    internal abstract class ExistingOrderOperation : IOperation
    {
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;
        private readonly OrdersTableEventsDispatcher ordersTableEventsDispatcher;
        private IOperationResultListener resultListener;
        private string requestId;

        protected readonly O2GSession Session;
        protected readonly string OrderId;

        protected ExistingOrderOperation(O2GSession session, OrdersTableEventsDispatcher ordersTableEventsDispatcher, string orderId)
        {
            Session = session;
            this.ordersTableEventsDispatcher = ordersTableEventsDispatcher;
            OrderId = orderId;
        }

        /// <summary>
        /// Subclasses send their request and return its request ID.
        /// </summary>
        protected abstract string SendRequest();

        public void Execute(IOperationResultListener resultListener)
        {
            this.resultListener = resultListener;
            ordersTableEventsDispatcher.OrderRowChangingOrDeleting += OnOrderRowChangingOrDeleting;
            Session.RequestFailed += OnRequestFailed;
            // The returned ID is kept as requestId, the key that both handlers match on.
            requestId = SendRequest();
        }

        public void Dispose()
        {
            // Dispose only unhooks the handlers; a request that was already sent is not withdrawn.
            Session.RequestFailed -= OnRequestFailed;
            ordersTableEventsDispatcher.OrderRowChangingOrDeleting -= OnOrderRowChangingOrDeleting;
        }

        private void OnOrderRowChangingOrDeleting(object sender, OnOrderRowEventEventArgs eventArgs)
        {
            // Every order row change or deletion is seen here, but only the row carrying this
            // request's ID answers, with the ID that Order.GetIdForFutureOrder gives for that row.
            if (eventArgs.Row.RequestID == requestId)
            {
                // Unlike the failure path, this call is not posted; the listener runs on the
                // thread that raised the dispatcher's event.
                resultListener.OnSuccess(this, Order.GetIdForFutureOrder(eventArgs.Row));
            }
        }

        private void OnRequestFailed(object sender, RequestFailedEventArgs eventArgs)
        {
            // A failure is posted to the captured context and its ID is checked there.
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
