/*
 * Extension helpers for IPosition that test whether a position is open or long, and express its
 * profit or loss in ticks against the current offer price it would close at.
 */
using System;
using System.Linq;
using fxcore2;

namespace BranoVex.Extensions
{
    public static class PositionExtensions
    {
        internal static int? CalculatePLTicks(this IPosition position, O2GSession session, double minTick)
        {
            // Returns null when no offer row matches the symbol. Otherwise a long closes at Bid
            // and a short at Ask. Example: quantity 10, average 1.1000, bid 1.1005, minTick 0.0001
            // gives (0.0005/0.0001)*1 = 5 ticks.
            var row = session.OffersAsEnumerable().FirstOrDefault(r => r.Instrument == position.Symbol);
            return row != null
                       ? (int?) Math.Round((ClosingPrice(row, position.Quantity > 0, session) - position.AveragePrice)/
                                           minTick*Math.Sign(position.Quantity))
                       : null;
        }

        private static double ClosingPrice(O2GOfferRow offerRow, bool isLong, O2GSession session)
        {
            return isLong ? offerRow.Bid : offerRow.Ask;
        }

        public static bool IsClosed(this IPosition position)
        {
            return position == null || position.Quantity == 0;
        }

        public static bool IsLong(this IPosition position)
        {
            return !position.IsClosed() && position.Quantity > 0;
        }
    }
}
