using System.Collections.Generic;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Order states.
    /// </summary>
    public enum OrderState
    {
        /// <summary>
        /// Order is staged to be sent to the broker.
        /// </summary>
        Queue = 0,

        /// <summary>
        /// Order is routed to the market.
        /// </summary>
        Working = 1,

        /// <summary>
        /// Order has been rejected either by the broker or by the exchange.
        /// </summary>
        Rejected = 2,

        /// <summary>
        /// Order has been canceled.
        /// </summary>
        Canceled = 3,

        /// <summary>
        /// Order has been filled.
        /// </summary>
        Filled = 4,

        /// <summary>
        /// The broker reports a state that none of the others describes.
        /// </summary>
        Undefined = 5
    }
}
