/*
 * Requests symbol info with SubscribeSymbol on a connected plug-in and checks the SymbolData
 * record each request yields, valid or not. It also maps typed stock input with MapSymbolFrom.
 */
using ManagedPluginHost;
using MiroZa.quaviRel.Trading;
using System.Linq;
using Xunit;

namespace Tests.GartaVia
{
    [Collection("GartaVia")]
    public class SymbolTests
    {
        [Fact]
        public void AKnownContractGivesItsSymbolInfo()
        {
            using (var hosted = HostedPlugin.Connected())
            {
                hosted.Plugin.SubscribeSymbol("ESZ6");

                Assert.True(hosted.PumpUntil(() => hosted.Symbols.Any()));
                // Single also fails if the subscription produced more than one record.
                var symbol = hosted.Symbols.Single();
                Assert.True(symbol.Valid);
                Assert.Equal(SymbolType.Future, symbol.Type);
                Assert.Equal("CME", symbol.Exchange);
                Assert.Equal(50, symbol.PointValue);
                Assert.Equal(25, symbol.MinMovement);
                Assert.Equal(100, symbol.PriceScale);
            }
        }

        [Fact]
        public void AContractFoundByLookupGivesItsSymbolInfo()
        {
            using (var hosted = HostedPlugin.Connected())
            {
                // An unknown contract still yields a record, so two subscriptions wait for exactly
                // two.
                hosted.Plugin.SubscribeSymbol("CLF7");
                hosted.Plugin.SubscribeSymbol("ZZZ9");

                Assert.True(hosted.PumpUntil(() => hosted.Symbols.Count == 2));
                var found = hosted.Symbols.Single(s => s.Id == "CLF7");
                Assert.True(found.Valid);
                Assert.Equal("NYMEX", found.Exchange);
                Assert.Equal(1, found.MinMovement);
                Assert.Equal(100, found.PriceScale);
                // ZZZ9 comes back marked invalid rather than missing.
                Assert.False(hosted.Symbols.Single(s => s.Id == "ZZZ9").Valid);
            }
        }

        [Fact]
        public void AStockSymbolIsMappedWithoutSpaces()
        {
            // No connection is made here: mapping runs on a freshly loaded plug-in, and the space
            // in BRK B is removed.
            using (var hosted = new HostedPlugin())
                Assert.Equal("BRKB", hosted.Plugin.MapSymbolFrom(new TestUserInput { OriginalUserInput = "BRK B" }));
        }
    }
}
