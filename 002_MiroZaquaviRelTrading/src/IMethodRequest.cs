namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Represents a request for a method invoked inside the plugin domain.
    /// </summary>
    public interface IMethodRequest
    {
        /// <summary>
        /// Callback for successful method invocation.
        /// </summary>
        void Succeeded(string OrderId);

        /// <summary>
        /// Failure callback.
        /// </summary>
        void Failed(string Error);
    }
}
