namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Collection of the standard order types.
    /// </summary>
    public enum StandardOrderType : uint
    {
        /// <summary>
        /// Market order type.
        /// </summary>
        Market = 0xF0000010,

        /// <summary>
        /// Limit order type.
        /// </summary>
        Limit = 0xF0000011,

        /// <summary>
        /// Stop order type.
        /// </summary>
        Stop = 0xF0000012,

        /// <summary>
        /// Stop Limit order type.
        /// </summary>
        StopLimit = 0xF0000013,
    }
}
