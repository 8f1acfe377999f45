using System;
using System.Linq;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;

namespace TradingAPITestRunner
{
    /// <summary>
    /// Subscribes the symbol typed in, and shows the symbol, quote and market depth data the
    /// plug-in sends for it. Subscribing another symbol, or closing, unsubscribes the current one.
    /// </summary>
    public partial class SymbolDataWindow : Form
    {
        private string subscribedSymbol;

        public SymbolDataWindow()
        {
            InitializeComponent();
        }

        public Connection Connection { get; set; }

        private void subscribeButton_Click(object sender, EventArgs e)
        {
            // A window left open after its connection ended has no plug-in to ask.
            if (Connection.Plugin == null)
            {
                return;
            }
            Unsubscribe();
            symbolPropertyGrid.SelectedObject = null;
            quotePropertyGrid.SelectedObject = null;
            depthListBox.Items.Clear();

            subscribedSymbol = symbolTextBox.Text.Trim();
            Connection.Plugin.OnSymbolDataEventHandler += OnSymbolData;
            Connection.Plugin.OnQuoteDataEventHandler += OnQuoteData;
            Connection.Plugin.OnMarketDepthDataEventHandler += OnMarketDepthData;
            Connection.Plugin.SubscribeSymbol(subscribedSymbol);
            Connection.Plugin.SubscribeQuote(subscribedSymbol);
            Connection.Plugin.SubscribeMarketDepth(subscribedSymbol);
        }

        private void Unsubscribe()
        {
            if (subscribedSymbol == null || Connection.Plugin == null)
            {
                return;
            }
            Connection.Plugin.OnSymbolDataEventHandler -= OnSymbolData;
            Connection.Plugin.OnQuoteDataEventHandler -= OnQuoteData;
            Connection.Plugin.OnMarketDepthDataEventHandler -= OnMarketDepthData;
            Connection.Plugin.UnsubscribeSymbol(subscribedSymbol);
            Connection.Plugin.UnsubscribeQuote(subscribedSymbol);
            Connection.Plugin.UnsubscribeMarketDepth(subscribedSymbol);
            subscribedSymbol = null;
        }

        // The plug-in raises every subscribed symbol's records to each window; a window shows its own symbol's only.
        private void OnSymbolData(SymbolData data)
        {
            if (data.Id == subscribedSymbol)
            {
                symbolPropertyGrid.SelectedObject = data;
            }
        }

        private void OnQuoteData(QuoteData data)
        {
            if (data.Id == subscribedSymbol)
            {
                quotePropertyGrid.SelectedObject = data;
            }
        }

        private void OnMarketDepthData(MarketDepthData data)
        {
            if (data.Id != subscribedSymbol)
            {
                return;
            }
            depthListBox.Items.Clear();
            depthListBox.Items.AddRange((data.Bids ?? new MarketDepthData.Entry[0]).Select(entry => (object)("Bid " + entry)).ToArray());
            depthListBox.Items.AddRange((data.Asks ?? new MarketDepthData.Entry[0]).Select(entry => (object)("Ask " + entry)).ToArray());
        }

        private void SymbolDataWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            Unsubscribe();
        }
    }
}
