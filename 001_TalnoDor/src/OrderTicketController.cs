using MiroZa.quaviRel.Trading;

namespace TalnoDor
{
    static partial class OrderTicketController
    {
        /// <summary>
        /// A fill-or-kill ticket keeps only that expiry; market orders (or no type yet) also offer good
        /// till cancel and immediate or cancel, the other types the day only.
        /// </summary>
        static OrderExpiry[] ExpiryDomain(IOrderTicket orderTicket)
        {
            if (orderTicket.Expiry.Value == OrderExpiry.FillOrKill)
                return new[] { OrderExpiry.FillOrKill };
            if (!orderTicket.Type.Value.IsValid || (StandardOrderType)orderTicket.Type.Value.Value == StandardOrderType.Market)
                return new[] { OrderExpiry.DayOrder, OrderExpiry.GoodTillCancel, OrderExpiry.ImmediateOrCancel };
            return new[] { OrderExpiry.DayOrder };
        }
    }
}
