/*
 * Checks that each SymbolDataWindow shows only the symbol, quote and market-depth records for the
 * symbol it subscribed. Two windows share one connection, and data is pushed for only one of them.
 * Find looks up a named control anywhere in a window, and Subscribe shows the window, types the
 * symbol and clicks subscribe.
 */
using System.Linq;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using TradingAPITestRunner;
using TradingAPITestRunner.Tests;
using Xunit;

namespace Tests.TradingAPITestRunner
{
    public class SymbolDataWindowTests
    {
        static T Find<T>(Control window, string name) where T : Control
        {
            // Single requires exactly one control with that name at any depth.
            return (T)window.Controls.Find(name, true).Single();
        }

        static void Subscribe(SymbolDataWindow window, string symbol)
        {
            window.Show();
            Find<TextBox>(window, "symbolTextBox").Text = symbol;
            Find<Button>(window, "subscribeButton").PerformClick();
        }

        [Fact]
        public void EachWindowShowsOnlyItsOwnSymbolsRecords()
        {
            var plugin = new TestPlugin();
            var connection = ConnectionTests.Connected(plugin);
            try
            {
                using (var es = new SymbolDataWindow { Connection = connection })
                using (var gc = new SymbolDataWindow { Connection = connection })
                {
                    Subscribe(es, "ES");
                    Subscribe(gc, "GC");
                    // Symbol, quote and depth data are sent only for GC, then one pump delivers
                    // them to both windows.
                    plugin.PluginHost.SendSymbol("GC", new SymbolData("GC") { Valid = true });
                    plugin.PluginHost.SendQuote(new QuoteData("GC") { TradePrice = 2000 });
                    plugin.PluginHost.SendMarketDepth(new MarketDepthData("GC") { Bids = new[] { new MarketDepthData.Entry { Price = 2000, Size = 1 } }, Asks = new MarketDepthData.Entry[0] });
                    connection.Host.PumpMessages();

                    // The ES window must stay empty even though it received the same GC events.
                    Assert.Null(Find<PropertyGrid>(es, "symbolPropertyGrid").SelectedObject);
                    Assert.Null(Find<PropertyGrid>(es, "quotePropertyGrid").SelectedObject);
                    Assert.Empty(Find<ListBox>(es, "depthListBox").Items);
                    Assert.Equal("GC", ((SymbolData)Find<PropertyGrid>(gc, "symbolPropertyGrid").SelectedObject).Id);
                    Assert.Equal("GC", ((QuoteData)Find<PropertyGrid>(gc, "quotePropertyGrid").SelectedObject).Id);
                    Assert.Single(Find<ListBox>(gc, "depthListBox").Items);
                }
            }
            finally
            {
                connection.DestroyInstance();
            }
        }
    }
}
