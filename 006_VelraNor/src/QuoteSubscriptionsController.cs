/*
 * Forwards live quotes from the connection to the plugin host, but only for symbols that the host
 * has subscribed to and that the connection lists. Host subscribe and unsubscribe events maintain
 * a shared set of symbol names. Each connection quote update is checked against that set before a
 * QuoteData is sent. Dispose detaches all three handlers.
 */
namespace VelraNor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BranoVex;
    using MiroZa.quaviRel.Trading;

    internal sealed class QuoteSubscriptionsController : IDisposable
    {
        private readonly Connection connection;

        private readonly IPluginHost pluginHost;

        /// <summary>
        /// Set of host-subscribed symbols; a repeated subscribe or an unsubscribe of an unknown
        /// symbol leaves it unchanged.
        /// </summary>
        private readonly ISet<string> subscribedSymbols = new HashSet<string>();

        public QuoteSubscriptionsController(Connection connection, IPluginHost pluginHost)
        {
            this.connection = connection;
            this.pluginHost = pluginHost;

            pluginHost.SymbolQuoteSubscribed += OnSubscribedOnQuote;
            pluginHost.SymbolQuoteUnsubscribed += OnUnsubscribedOnQuote;

            connection.QuoteUpdated += OnQuoteUpdated;
        }

        public void Dispose()
        {
            connection.QuoteUpdated -= OnQuoteUpdated;

            pluginHost.SymbolQuoteUnsubscribed -= OnUnsubscribedOnQuote;
            pluginHost.SymbolQuoteSubscribed -= OnSubscribedOnQuote;
        }

        private void OnSubscribedOnQuote(string symbol)
        {
            // Symbols the connection doesn't list are ignored, and the match here is exact and
            // case-sensitive.
            if (connection.Symbols.All(jalmerexSymbol => jalmerexSymbol.Symbol != symbol))
            {
                return;
            }

            subscribedSymbols.Add(symbol);
            // Adding before requesting an update means a quote raised during this call already
            // passes the set check in OnQuoteUpdated.
            connection.RaiseQuoteUpdate(symbol);
        }

        private void OnUnsubscribedOnQuote(string symbol)
        {
            subscribedSymbols.Remove(symbol);
        }

        private void OnQuoteUpdated(object sender, QuoteUpdatedEventArgs quoteUpdatedEventArgs)
        {
            string symbol = quoteUpdatedEventArgs.Symbol;

            if (subscribedSymbols.Contains(symbol))
            {
                pluginHost.SendQuote(
                    new QuoteData(symbol)
                        {
                            AskPrice = quoteUpdatedEventArgs.Ask,
                            BidPrice = quoteUpdatedEventArgs.Bid,
                            High = quoteUpdatedEventArgs.High,
                            Low = quoteUpdatedEventArgs.Low
                        });
            }
        }
    }
}
