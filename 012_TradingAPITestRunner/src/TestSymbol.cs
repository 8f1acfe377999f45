/*
 * Holds one symbol that a test sends to the plugin, together with the values the plugin is
 * expected to return for it, and is edited in the symbol list's property grid. The constructor
 * fills UserInput with empty strings, so a new symbol has input to show and edit. Valid, which
 * says whether the request should succeed, defaults to false here; the symbol list editor sets it
 * to true for the symbols it creates. The nullable numeric, type and exchange properties stay null
 * until they are set.
 */
using System;
using System.Diagnostics;
using ManagedPluginHost;
using System.ComponentModel;

namespace TradingAPITestRunner
{
    [DebuggerDisplay("{UserInput.OriginalUserInput}")]
    [Serializable, DisplayName("Symbol")]
    public class TestSymbol
    {
        public TestSymbol()
        {
            // UserInput must not be null, because the symbol list editor calls its ToString for
            // every item it displays.
            UserInput = new TestUserInput()
            {
                OriginalUserInput = string.Empty,
                ExchangeName = string.Empty,
                Description = string.Empty
            };
        }

        /// <summary>
        /// User input for the test
        /// </summary>
        [DisplayName("Test User Input"), Description("Symbol that user inputs.")]
        public TestUserInput UserInput { get; set; }

        /// <summary>
        /// The response is valid or not
        /// </summary>
        [DisplayName("Valid"), Description("Should the request succeed or fail.")]
        public bool Valid { get; set; }

        /// <summary>
        /// Min Movement
        /// </summary>
        [DisplayName("Minimum Price Movement"), Description("Min movement value that plugin must return for this symbol.")]
        public int? MinMovement { get; set; }

        /// <summary>
        /// Price Scale
        /// </summary>
        [DisplayName("Price Scale"), Description("Price scale value that plugin must return for this symbol.")]
        public int? PriceScale { get; set; }

        /// <summary>
        /// Min Movement 2
        /// </summary>
        [DisplayName("Minimum Price Movement 2"), Description("Min movement 2 value that plugin must return for this symbol.")]
        public int? MinMovement2 { get; set; }

        /// <summary>
        /// Point Value/Tick Value
        /// </summary>
        [DisplayName("Tick Value"), Description("Cost of the whole point in real world money.")]
        public double? PointValue { get; set; }

        /// <summary>
        /// Symbol type
        /// </summary>
        [DisplayName("Symbol Type"), Description("Symbol type value that plugin must return for this symbol.")]
        public MiroZa.quaviRel.Trading.SymbolType? Type { get; set; }

        /// <summary>
        /// Exchange Name
        /// </summary>
        [DisplayName("Exchange"), Description("Exchange value that plugin must return for this symbol.")]
        public MiroZa.quaviRel.Trading.Exchange? Exchange { get; set; }
    }
}
