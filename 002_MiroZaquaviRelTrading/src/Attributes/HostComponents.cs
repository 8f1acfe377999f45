namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Collection of the host components.
    /// </summary>
    public static class HostComponents
    {
        /// <summary>
        /// quaviRel application.
        /// </summary>
        public const string QuaviRel = "Core";
    }
}
