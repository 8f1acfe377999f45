using System;
using System.Collections.Generic;
using System.Configuration;
using MiroZa.quaviRel.Trading;
using SymbolLookupService;
using Xunit;

namespace Tests.PrivaRex
{
    /// <summary>Starts the symbol-lookup stand-in on a free loopback port and points the plug-in's setting at it.</summary>
    public sealed class StandIn : IDisposable
    {
        readonly SymbolLookupServer server = new SymbolLookupServer();

        public StandIn()
        {
            ConfigurationManager.AppSettings["PrivaRex.SymbolSearchUrl"] = server.Url;
        }

        public void Dispose()
        {
            server.Dispose();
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
