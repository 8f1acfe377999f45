namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Represents a connection state.
    /// </summary>
    public enum ConnectionState
    {
        InternalError,

        Reconnecting,
        
        Blocked,

        Disconnected,

        Connecting,

        Connected,
    }

    /// <summary>
    /// Specifies an add-in connection environment that the add-in opens with *at this moment*.
    /// Normally, the value of this property should be computed once when velleMex (and therefore the add-in) starts.
    /// </summary>
    public enum ConnectionEnvironment
    {
        /// <summary>
        /// Demo environment for trading API.
        /// </summary>
        Demo,

        /// <summary>
        /// Live environment for trading API.
        /// </summary>
        Live,
    }
}
