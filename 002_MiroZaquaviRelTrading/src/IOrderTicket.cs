using System;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Represents all the data and methods required for placing an order.
    /// </summary>
    public interface IOrderTicket
    {
        /// <summary>
        /// Gets the order ticket mode.
        /// </summary>
        OrderTicketMode Mode { get; }

        /// <summary>
        /// Gets the symbol value.
        /// </summary>
        string Symbol { get; }


        /// <summary>
        /// Gets the account control.
        /// </summary>
        ITextControl Account { get; }

        /// <summary>
        /// Gets the order type control.
        /// </summary>
        IOrderTypeControl Type { get; }

        /// <summary>
        /// Gets the order action control.
        /// </summary>
        IOrderActionControl Action { get; }

        /// <summary>
        /// Gets the order quantity control.
        /// </summary>
        IIntegerNumberControl Quantity { get; }

        /// <summary>
        /// Gets the order limit price control. Null, if
        /// the order type does not need a limit price.
        /// </summary>
        IPriceControl LimitPrice { get; }

        /// <summary>
        /// Gets the order stop price control. Null, if the
        /// order type does not need a stop price.
        /// </summary>
        IPriceControl StopPrice { get; }

        /// <summary>
        /// Gets the order expiry control.
        /// </summary>
        IOrderExpiryControl Expiry { get; }

        /// <summary>
        /// Gets the Good Till Date contorl. Null, if
        /// the expiry value is not GoodTillDate.
        /// </summary>
        IDateTimeControl GoodTillDate { get; }

        /// <summary>
        /// Gets the position id control.
        /// </summary>
        ITextControl Position { get; }

        /// <summary>
        /// Retrieves an order ticket control by its unique identifier.
        /// </summary>
        /// <param name="FieldId">Field identifier.</param>
        /// <returns>Order ticket control, or null if FieldId was not a valid identifier.</returns>
        IOrderTicketControl GetCustomControl(string FieldId);
    }
}
