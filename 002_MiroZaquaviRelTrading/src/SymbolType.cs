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
        /// Stock future symbol type (ALL).
        /// </summary>
        MyStockFuturesALL = 14,

        /// <summary>
        /// Stock future symbol type (FNB).
        /// </summary>
        MyStockFuturesFNB = 15,

        /// <summary>
        /// Stock forward symbol type (ALL).
        /// </summary>
        MyStockForwardALL = 16,

        /// <summary>
        /// Stock forward symbol type (FNB).
        /// </summary>
        MyStockForwardFNB = 17,

        /// <summary>
        /// Stock future option symbol type.
        /// </summary>
        MyStockFutOption = 18,

        /// <summary>
        /// Contract for difference symbol type.
        /// </summary>
        CFD = 19,

        /// <summary>
        /// Future spread symbol type (FNB).
        /// </summary>
        TMCFutSpreadFNB = 20,

        /// <summary>
        /// Future spread option symbol type.
        /// </summary>
        TMCFutSpreadOption = 21,

        /// <summary>
        /// Interest rate symbol type.
        /// </summary>
        InterestRate = 22,

        /// <summary>
        /// Continuous future symbol type.
        /// </summary>
        FuturesContinuous = 23
    }
}
