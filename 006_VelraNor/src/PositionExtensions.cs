/*
 * Converts trading positions from the connection into the host's PositionData records, either one
 * at a time or as a lazily mapped sequence that pairs each position with its symbol description.
 */
namespace VelraNor
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using BranoVex;
    using MiroZa.quaviRel.Trading;

    internal static class PositionExtensions
    {
        public static PositionData ToPositionData(this IPosition position, SymbolDescription symbolDescription)
        {
            // The record key combines Account and Id with +, so positions are told apart per
            // account, and a null GrossPLTicks stays null.
            return new PositionData(position.Account + position.Id, position.Symbol)
            {
                Account = position.Account,
                AveragePrice = position.AveragePrice,
                Commission = position.Commission,
                OpenPL = position.GrossPL,
                OpenPLTicks = position.GrossPLTicks == null ? (long?)null : position.GrossPLTicks.Value,
                Quantity = position.Quantity,
                RealizedProfitLoss = position.RealizedProfitLoss,
                RolloverInterest = position.RolloverInterest,
                Symbol = position.Symbol,
                UsedMargin = position.UsedMargin,
                DisplayedId = position.DisplayedId
            };
        }

        public static IEnumerable<PositionData> ToPositionData(this IEnumerable<IPosition> positions, ReadOnlyCollection<SymbolDescription> symbols)
        {
            // Select is deferred, so this lookup runs during enumeration, and First throws
            // InvalidOperationException there if no description's Symbol equals the position's
            // Symbol.
            return positions.Select(position => position.ToPositionData(symbols.First(symbol => symbol.Symbol == position.Symbol)));
        }
    }
}
