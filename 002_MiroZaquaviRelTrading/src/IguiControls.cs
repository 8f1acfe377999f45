using System;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Represents an order filed control that represents a action type.
    /// </summary>
    public interface IOrderActionControl : IOrderTicketControl
    {
        /// <summary>
        /// Gets the order bid/ask status (null if invalid).
        /// </summary>
        OrderAction? Value { get; }

        /// <summary>
        /// Gets or sets the control domain.
        /// </summary>
        OrderAction[] Domain { get; set; }
    }

    /// <summary>
    /// Represents an order field control that represents an expiry type.
    /// </summary>
    public interface IOrderExpiryControl : IOrderTicketControl
    {
        /// <summary>
        /// Gets the expiry type (null if invalid).
        /// </summary>
        OrderExpiry? Value { get; }

        /// <summary>
        /// Contains values supported by the API.
        /// </summary>
        OrderExpiry[] Domain { get; set; }
    }

    /// <summary>
    /// Represents a control that accepts integer numbers.
    /// </summary>
    public interface IIntegerNumberControl : IOrderTicketControl
    {
        /// <summary>
        /// Gets the integer value held by this control.
        /// </summary>
        int? Value { get; }
    }


    /// <summary>
    /// Represents a control that accepts date and time values.
    /// </summary>
    public interface IDateTimeControl : IOrderTicketControl
    {
        /// <summary>
        /// Gets the DateTime value held by this control.
        /// </summary>
        DateTime? Value { get; }
    }
}
