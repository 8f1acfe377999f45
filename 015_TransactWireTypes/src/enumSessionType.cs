namespace Transact.WireTypes
{
    public enum enumSessionType
    {
        /// <summary>
        /// Use this only with in XchExternal
        /// </summary>
        ORDER = 0,
        PRICE = 1,
        /// <summary>
        /// Use this only to eliminate connecting more than
        /// once to a server.
        /// </summary>
        BOTH = 2
    }
}
