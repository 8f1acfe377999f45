namespace TalnoDor.Properties
{
    /// <summary>
    /// The plug-in's application settings; it keeps none yet.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());
    }
}
