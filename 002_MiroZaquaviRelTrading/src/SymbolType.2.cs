using System;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Symbol's base type.
    /// </summary>
    public enum SymbolType
    {
        /// <summary>
        /// Future symbol type.
        /// </summary>
        Future = 0,

        /// <summary>
        /// Stock symbol type.
        /// </summary>
        Stock = 1,

        /// <summary>
        /// Index symbol type.
        /// </summary>
        Index = 2,

        /// <summary>
        /// Forex symbol type.
        /// </summary>
        Forex = 3,

        /// <summary>
        /// Stock option symbol type.
        /// </summary>
        StockOption = 4,

        /// <summary>
        /// Future option symbol type.
        /// </summary>
        FutureOption = 5,

        /// <summary>
        /// Index option symbol type.
        /// </summary>
        IndexOption = 6,

        /// <summary>
        /// Mutual fund symbol type.
        /// </summary>
        MutualFund = 7,

        /// <summary>
        /// Money market fund symbol type.
        /// </summary>
        MoneyMktFund = 8,

        /// <summary>
        /// Bond symbol type.
        /// </summary>
        Bond = 9,

        /// <summary>
        /// Spread symbol type.
        /// </summary>
        Spread = 10,

        /// <summary>
        /// User-defined symbol type.
        /// </summary>
        UserDefinedSpread = 11,

        /// <summary>
        /// Future spot symbol type.
        /// </summary>
        FutureSpot = 12,

        /// <summary>
        /// Other symbol type.
        /// </summary>
        Other = 13,

        /// <summary>
        /// Interest rate symbol type.
        /// </summary>
        InterestRate = 14,

        /// <summary>
        /// Continuous future symbol type.
        /// </summary>
        FuturesContinuous = 15
    }
}
