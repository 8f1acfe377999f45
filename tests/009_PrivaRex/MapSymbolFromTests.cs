using MiroZa.quaviRel.Trading;
using Xunit;

namespace Tests.PrivaRex
{
    [Collection("PrivaRex")]
    public class MapSymbolFromTests
    {
        readonly StandIn standIn;

        public MapSymbolFromTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        sealed class Input : IInputSymbol
        {
            public string Symbol => VelleMexSymbol.Root;
            public IVelleMexSymbol VelleMexSymbol { get; set; }
        }

        static string Map(SymbolType type, string description) => new global::PrivaRex.Plugin().MapSymbolFrom(new Input
        {
            VelleMexSymbol = new Symbol { Type = type, Description = description, Root = "ES", ExchangeName = "CME", ExpirationMonth = 12, ExpirationYear = 2024 }
        });

        [Fact]
        public void MapsToTheMostRelevantSymbolTheServiceFinds() => standIn.Run(() =>
        {
            Assert.Equal("ESZ24", Map(SymbolType.Future, "E-Mini S&P 500 Futures"));
        });

        [Fact]
        public void NothingFoundOrUnsupportedTypeMapsToNull() => standIn.Run(() =>
        {
            Assert.Null(Map(SymbolType.Future, "Lean Hogs Futures"));
            Assert.Null(Map(SymbolType.Stock, "E-Mini S&P 500"));
        });
    }
}
