/*
 * Order type, time in force and order state values; PlaceOrderOperation turns OrderType into the
 * session's order code and sends an OrderTIF member's name as text.
 */
using fxcore2;

namespace BranoVex
{
    public enum OrderType
    {
        Market,
        Limit,
        Stop
    }

    public enum OrderTIF
    {
        DAY,
        FOK,
        GTC,
        IOC,
        GTD
    }

    public enum OrderState
    {
        Waiting,
        InProcess,
        DealerIntervention,
        Requoted,
        PendingCalculated,
        Executing,
        PendingCancelled,
        Cancelled,
        Rejected,
        Expired,
        Executed,
        NotAvailable,
        Created,
        PartialyExecuted,
        PendingChange,
        ChangeRejected,
        Changed
    }
}
