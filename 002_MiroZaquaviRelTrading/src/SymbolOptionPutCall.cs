namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Value that represents either put or call.
    /// </summary>
    public enum SymbolOptionPutCall
    {
        /// <summary>
        /// Option type of 'Put'.
        /// </summary>
        Put,

        /// <summary>
        /// Option type of 'Call'.
        /// </summary>
        Call
    }
}
