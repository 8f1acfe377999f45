namespace ManagedPluginHost
{
    /// <summary>
    /// Used to define a dependency
    /// </summary>
    public struct Dependency
    {
        /// <summary>
        /// The assembly name of the referenced attribute
        /// </summary>
        public string componentName;
        /// <summary>
        /// The version of the referenced attribute
        /// </summary>
        public string minimumVersion;
    }
}
