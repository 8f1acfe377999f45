using System;
using System.Collections.Generic;
using System.IO;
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

    sealed class Symbol : IVelleMexSymbol
    {
        public SymbolType Type { get; set; }
        public string Root { get; set; }
        public Exchange? Exchange => null;
        public string ExchangeName { get; set; }
        public string Contributor => null;
        public string Description { get; set; }
        public string BaseCurrency => null;
        public string QuoteCurrency => null;
        public int ExpirationDay => 0;
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public int ExpirationWeek => 0;
        public double OptionStrike { get; set; }
        public bool OptionIsPut => !OptionIsCall;
        public bool OptionIsCall { get; set; }
        public int MinMovement => 1;
        public int MinMovement2 => 0;
        public int PriceScale => 1;
        public IEnumerable<SpreadLeg> Legs { get; set; }
    }
}
