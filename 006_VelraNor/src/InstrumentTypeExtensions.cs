/*
 * Sorts broker instrument categories into the host's two symbol types: CFD and Indices become
 * Index, and the other seven listed categories, including Unknown and Shares, become Forex.
 */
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
                case BranoVex.InstrumentType.Indices:
                    return SymbolType.Index;
                case BranoVex.InstrumentType.Forex:
                case BranoVex.InstrumentType.Bullion:
                case BranoVex.InstrumentType.Commodities:
                case BranoVex.InstrumentType.Treasuries:
                case BranoVex.InstrumentType.Cryptocurrency:
                case BranoVex.InstrumentType.Unknown:
                case BranoVex.InstrumentType.Shares:
                    return SymbolType.Forex;
                default:
                    // Reached only by values outside the listed members, such as an integer cast
                    // to InstrumentType.
                    throw new ArgumentOutOfRangeException("instrumentType", "Unsupported instrument type");
            }
        }
    }
}
