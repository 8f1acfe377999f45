/*
 * Maps typed CME input with MapSymbolFrom on a plug-in loaded by PluginTests.Load, with each test
 * running through the StandIn fixture's Run.
 */
using System.Collections.Generic;
using ManagedPluginHost;
using Xunit;

namespace Tests.PrivaRex
{
    /// <summary>What the user types, mapped by the plug-in as the program asks it: through the host.</summary>
    [Collection("PrivaRex")]
    public class MapSymbolFromTests
    {
        readonly StandIn standIn;

        public MapSymbolFromTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Each call loads a new plug-in, and the events it raises go into a list that is
        /// discarded.
        /// </summary>
        static string Map(string userInput, string description) =>
            PluginTests.Load(new List<object>()).MapSymbolFrom(new TestUserInput { OriginalUserInput = userInput, ExchangeName = "CME", Description = description });

        [Fact]
        public void FutureTheUserTypesMapsToTheMostRelevantSymbolTheServiceFinds() => standIn.Run(() =>
        {
            // The typed ES Z24 becomes the single word ESZ24.
            Assert.Equal("ESZ24", Map("ES Z24", "E-Mini S&P 500 Futures"));
        });

        [Fact]
        public void NothingFoundOrStockInputMapsToNull() => standIn.Run(() =>
        {
            // Both input the search finds nothing for and input without a contract month give
            // null.
            Assert.Null(Map("LE Z24", "Lean Hogs Futures"));
            Assert.Null(Map("ES", "E-Mini S&P 500"));
        });
    }
}
