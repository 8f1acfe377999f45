namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Order's action.
    /// </summary>
    public enum OrderAction
    {
        /// <summary>
        /// Buy order.
        /// </summary>
        Buy = 0,

        /// <summary>
        /// Sell order.
        /// </summary>
        Sell = 1,

        /// <summary>
        /// Sell short order.
        /// </summary>
        SellShort = 2,

        /// <summary>
        /// Buy to cover order.
        /// </summary>
        BuyToCover = 3,

        /// <summary>
        /// Closes the whole position.
        /// </summary>
        CloseAll = 4,

        /// <summary>
        /// No action chosen yet.
        /// </summary>
        Undefined = 5
    }
}
