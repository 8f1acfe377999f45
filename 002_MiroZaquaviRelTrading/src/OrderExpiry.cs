namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Expiration type for an order.
    /// </summary>
    public enum OrderExpiry
    {
        GoodTillCancel = 0,

        GoodTillCancelExt = 1,

        /// <summary>
        /// The order is expires on the specific day.
        /// </summary>
        GoodTillDate = 2,

        /// <summary>
        /// Valid for the current trading day only.
        /// </summary>
        DayOrder = 3,

        /// <summary>
        /// Valid for the current trading day only including extended premarket hours and extended after hours.
        /// </summary>
        DayOrderExt = 4,

        /// <summary>
        /// Specifies that this is a trade to be completed at the opening price of the stock.
        /// </summary>
        Am = 5,

        /// <summary>
        /// Specifies that this trade is to be completed at the closing price of the stock.
        /// </summary>
        Pm = 6,

        /// <summary>
        /// Specifies that the trade is to be completed at the market closing price for the stock.
        /// </summary>
        MarketOnClose = 7,

        /// <summary>
        /// Specifies that the trade is to be completed at the opening market price for the stock.
        /// </summary>
        MarketOnOpen = 8,
        ImmediateOrCancel = 9,
        DayNB = 10,
        ExtendedHours = 11,

        /// <summary>
        /// The trade will be placed in the queue for the next market open and will be executed at the open price.
        /// If the limit price is reached in after hours trading the order executes at the limit price or better.
        /// </summary>
        AtTheOpening = 12,
        FillOrKill = 13,

        /// <summary>
        /// On The Open.
        /// </summary>
        OPG = 14,

        /// <summary>
        /// No expiry chosen yet.
        /// </summary>
        Undefined = 15

    }
}
