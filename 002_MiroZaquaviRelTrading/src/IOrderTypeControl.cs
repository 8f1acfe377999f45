using System.Linq;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// A trading control that surfaces the an order type from a predefined domain of
    /// order types supported by a plugin.
    /// </summary>
    public interface IOrderTypeControl : IOrderTicketControl
    {
        /// <summary>
        /// The value that is captured by this control.
        /// </summary>
        OrderType Value { get; }
        
        /// <summary>
        /// Limited domain of order types that this control supports.
        /// </summary>
        OrderType[] Domain { get; set; }
    }
}
