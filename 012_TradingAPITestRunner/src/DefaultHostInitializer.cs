/*
 * Supplies the host used when a test names no host initializer type: a plain plugin host over the
 * given directory.
 */
using ManagedPluginHost;

namespace TradingAPITestRunner
{
    internal class DefaultHostInitializer : IHostInitializer
    {
        public ManagedPluginHost.ManagedPluginHost CreateHost(string PluginDirectory)
        {
            return new ManagedPluginHost.ManagedPluginHost(PluginDirectory);
        }
    }
}
