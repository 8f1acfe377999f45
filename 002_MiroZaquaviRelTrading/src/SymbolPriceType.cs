using System;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Symbol's base price type.
    /// </summary>
    public enum SymbolPriceType
    {
        /// <summary>
        /// Neutral price type.
        /// </summary>
        Neutral = 0,

        /// <summary>
        /// Decimal price type.
        /// </summary>
        Decimal = 1,

        /// <summary>
        /// Fractional price type.
        /// </summary>
        Fractional = 2
    }
}
