using System;
using com.omnesys.rapi;
using MiroZa.quaviRel.Trading;

namespace TalnoDor.ApiWrappers
{
    /// <summary>
    /// A contract's price format from its first price increment row: prices are whole multiples of
    /// MinMovement / Scale; e.g. a 0.25 tick with 2 decimals gives Scale 100, MinMovement 25. Two
    /// scales are equal when all four values are.
    /// </summary>
    sealed class PriceScale
    {
        public PriceScale(PriceIncrInfo info)
        {
            PriceIncrRow row = info.Rows[0];
            Type = SymbolPriceType.Decimal;
            Scale = (int)Math.Pow(10, row.Precision);
            MinMovement = (int)Math.Round(row.PriceIncr * Scale);
        }

        public SymbolPriceType Type { get; }
        public int Scale { get; }
        public int MinMovement { get; }
        public int? MinMovement2 { get; }

        public override bool Equals(object obj)
        {
            return obj is PriceScale other && other.Type == Type && other.Scale == Scale && other.MinMovement == MinMovement && other.MinMovement2 == MinMovement2;
        }

        public override int GetHashCode() => Scale ^ MinMovement;

        public static bool operator ==(PriceScale a, PriceScale b) => Equals(a, b);
        public static bool operator !=(PriceScale a, PriceScale b) => !Equals(a, b);
    }
}
