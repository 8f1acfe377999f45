/*
 * Declares the settings a test run reads, with property-change notification, and a factory that
 * builds a plugin host from a plugin directory.
 */
using System.ComponentModel;

namespace TradingAPITestRunner
{
    public interface ITestConfig : INotifyPropertyChanged
    {
        string PluginDirectory { get; set; }
        string ConnectionString { get; set; }
        TestSymbol[] Symbols { get; set; }
        string[] TestCases { get; set; }
        int Timeout { get; }
    }

    public interface IHostInitializer
    {
        ManagedPluginHost.ManagedPluginHost CreateHost(string PluginDirectory);
    }
}
