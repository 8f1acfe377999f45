using System;
using MiroZa.quaviRel.Trading;

namespace VelraNor
{
    internal static class InstrumentTypeExtensions
    {
        public static SymbolType ToSymbolType(this BranoVex.InstrumentType instrumentType)
        {
            switch (instrumentType)
            {
                case BranoVex.InstrumentType.CFD:
                case BranoVex.InstrumentType.Index:
                    return SymbolType.Index;
                case BranoVex.InstrumentType.Commodity:
                case BranoVex.InstrumentType.BondOil:
                case BranoVex.InstrumentType.DigitalCoin:
                case BranoVex.InstrumentType.Unknown:
                case BranoVex.InstrumentType.Stock:
                    return SymbolType.Currency;
                default:
                    throw new ArgumentOutOfRangeException("instrumentType", "Unsupported instrument type");
            }
        }
    }
}
