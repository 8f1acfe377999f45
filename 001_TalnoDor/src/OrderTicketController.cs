using MiroZa.quaviRel.Trading;

namespace TalnoDor
{
    static partial class OrderTicketController
    {
        /// <summary>
        /// Order.PlaceParams sends every order for the day, so the ticket offers that expiry only.
        /// </summary>
        static OrderExpiry[] ExpiryDomain(IOrderTicket orderTicket)
        {
            return new[] { OrderExpiry.DayOrder };
        }
    }
}
