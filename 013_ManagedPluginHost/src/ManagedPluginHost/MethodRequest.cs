/*
 * Carries one order operation's outcome back from the plug-in: Succeeded and Failed only queue
 * work on the adapter. The queued step stores any returned order id in the record. It then calls
 * the caller's handler, if there is one, and raises the adapter's event, both with the same record
 * and error.
 */
using MiroZa.quaviRel.Trading;
using Trading;

namespace ManagedPluginHost
{
    /// <summary>
    /// The request handed to the plug-in's PlaceOrder, ReplaceOrder and CancelOrder. Its result reaches
    /// the caller's handler and OnOrderOperationCompletedEventHandler on the next pump.
    /// </summary>
    class MethodRequest : IMethodRequest
    {
        public MethodRequest(EldarelPluginAdapter adapter, ApplicationSideRecordData orderData, OrderOperationCompletedEventHandler handler)
        {
            m_adapter = adapter;
            m_orderData = orderData;
            m_handler = handler;
        }

        public void Succeeded(string OrderId)
        {
            m_adapter.QueueCompletion(() =>
            {
                // A null or empty id keeps whatever Id the record already had.
                if (!string.IsNullOrEmpty(OrderId))
                {
                    m_orderData.Id = OrderId;
                }
                // A null error is what marks success to both receivers.
                Complete(null);
            });
        }

        public void Failed(string Error)
        {
            m_adapter.QueueCompletion(() => Complete(Error));
        }

        private void Complete(string error)
        {
            if (m_handler != null)
            {
                m_handler(m_orderData, error);
            }
            m_adapter.raise_OnOrderOperationCompletedEventHandler(m_orderData, error);
        }

        private readonly EldarelPluginAdapter m_adapter;
        private readonly ApplicationSideRecordData m_orderData;
        private readonly OrderOperationCompletedEventHandler m_handler;
    }
}
