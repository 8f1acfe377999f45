using System;
using System.IO;
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using SymbolLookupService;
using Xunit;

namespace Tests.PrivaRex
{
    /// <summary>
    /// Starts the symbol-lookup stand-in on a free loopback port and a domain whose .config points the
    /// plug-in's setting at it; the tests run there.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        readonly SymbolLookupServer server = new SymbolLookupServer();
        readonly string configFile = Path.GetTempFileName();
        readonly AppDomain domain;

        public StandIn()
        {
            File.WriteAllText(configFile, "<configuration><appSettings><add key=\"PrivaRex.SymbolSearchUrl\" value=\"" + server.Url + "\" /></appSettings></configuration>");
            domain = AppDomain.CreateDomain("PrivaRex", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile });
        }

        public void Run(CrossAppDomainDelegate test) => domain.DoCallBack(new Job { Test = test }.Run);

        /// <summary>Brings a failure back as text: xunit's exceptions don't cross domains.</summary>
        [Serializable]
        sealed class Job
        {
            public CrossAppDomainDelegate Test;

            public void Run()
            {
                try { Test(); }
                catch (Exception e) { throw new Exception(e.ToString()); }
            }
        }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            server.Dispose();
            File.Delete(configFile);
        }
    }

    [CollectionDefinition("PrivaRex")]
    public sealed class StandInCollection : ICollectionFixture<StandIn> { }

    static class Symbol
    {
        /// <summary>The symbol the host hands a plug-in for what the user typed.</summary>
        public static IVelleMexSymbol Of(string userInput, string exchangeName, string description) =>
            new global::Trading.ESignalSymbolImpl(new TestUserInput { OriginalUserInput = userInput, ExchangeName = exchangeName, Description = description });
    }
}
