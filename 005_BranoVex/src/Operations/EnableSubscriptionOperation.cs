/*
 * Subscribes the session to a symbol's offer so it can be traded, then executes the wrapped
 * operation. The wrapped operation's answer is passed on as this operation's own, since the caller
 * knows only this one. Answers come on the synchronization context captured at construction.
 */
using System;
using System.Linq;
using System.Threading;
using BranoVex.Extensions;
using fxcore2;

namespace BranoVex.Operations
{
    /// <summary>
    /// This class is both the caller's operation and the wrapped operation's listener, so it can
    /// relay the wrapped result with itself as the sender.
    /// </summary>
    internal sealed class EnableSubscriptionOperation : IOperation, IOperationResultListener
    {
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;
        private readonly IOperation operation;
        private readonly string symbol;
        private readonly O2GSession session;
        private IOperationResultListener resultListener;
        private string requestId;

        public EnableSubscriptionOperation(IOperation operation, string symbol, O2GSession session)
        {
            this.operation = operation;
            this.symbol = symbol;
            this.session = session;
        }

        public void Execute(IOperationResultListener resultListener)
        {
            this.resultListener = resultListener;
            // The handlers are attached before the request is sent, and they stay attached until
            // Dispose.
            session.RequestCompleted += OnRequestCompleted;
            session.RequestFailed += OnRequestFailed;

            // First throws InvalidOperationException when the session has no offer row for the
            // symbol, and this happens before any request is sent.
            var offer = session.OffersAsEnumerable().First(row => row.Instrument == symbol);
            requestId = session.setSubscriptionStatus(offer.OfferID, "T");
        }

        public void Dispose()
        {
            session.RequestFailed -= OnRequestFailed;
            session.RequestCompleted -= OnRequestCompleted;
            // Disposing this operation also disposes the wrapped one.
            operation.Dispose();
        }

        private void OnRequestCompleted(object sender, RequestCompleteEventArgs eventArgs)
        {
            synchronizationContext.Post(
                state =>
                    {
                        // The ID is compared inside the posted callback on the captured context;
                        // completions of other requests are ignored.
                        if (eventArgs.RequestID == requestId)
                        {
                            // Only now is the wrapped operation started, with this object as its
                            // listener.
                            operation.Execute(this);
                        }
                    },
                null);
        }

        private void OnRequestFailed(object sender, RequestFailedEventArgs eventArgs)
        {
            synchronizationContext.Post(
                state =>
                    {
                        if (eventArgs.RequestID == requestId)
                        {
                            // A failed subscription ends the operation without the wrapped
                            // operation ever being executed.
                            resultListener.OnFail(this, eventArgs.Error.ParseJalmerexErrorMessage());
                        }
                    },
                null);
        }

        void IOperationResultListener.OnSuccess(IDisposable wrappedOperation, string operationResult)
        {
            // The sender is this object, not wrappedOperation, so the caller sees the operation it
            // executed.
            resultListener.OnSuccess(this, operationResult);
        }

        void IOperationResultListener.OnFail(IDisposable wrappedOperation, string error)
        {
            resultListener.OnFail(this, error);
        }
    }
}
