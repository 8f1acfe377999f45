/*
 * Answers the plugin host's symbol requests from the connection's symbol list and maps input
 * symbols onto names that list contains, ignoring case in every lookup. OnSymbolSubscribed sends
 * either full SymbolData or an invalid marker. MapSymbolFrom tries a direct match before building
 * forex pair names.
 */
namespace VelraNor
{
    using System;
    using System.Linq;
    using BranoVex;
    using MiroZa.quaviRel.Trading;

    internal sealed class SymbolInfoController : IDisposable
    {
        private readonly Connection connection;

        private readonly IPluginHost pluginHost;

        public SymbolInfoController(Connection connection, IPluginHost pluginHost)
        {
            this.connection = connection;
            this.pluginHost = pluginHost;

            pluginHost.SymbolSubscribed += OnSymbolSubscribed;
        }

        public void Dispose()
        {
            pluginHost.SymbolSubscribed -= OnSymbolSubscribed;
        }

        /// <summary>
        /// Returns the connection's spelling of a direct match. Failing that, a forex input gets
        /// the first of BaseCurrency/QuoteCurrency and Root/BaseCurrency that the list contains,
        /// ignoring case, and anything else gets an empty string. For example, base EUR and quote
        /// USD give "EUR/USD" if the list holds that name, and the built string is returned as
        /// built.
        /// </summary>
        public string MapSymbolFrom(IInputSymbol symbol)
        {
            if (IsJALMEREXSymbol(symbol.Symbol))
            {
                return SymbolInRightCase(symbol);
            }

            // Without VelleMexSymbol data of forex type, no pair name can be formed.
            if (symbol.VelleMexSymbol == null || symbol.VelleMexSymbol.Type != SymbolType.Forex)
            {
                return string.Empty;
            }

            string resultSymbol;

            resultSymbol = symbol.VelleMexSymbol.BaseCurrency + "/" + symbol.VelleMexSymbol.QuoteCurrency;
            if (IsJALMEREXSymbol(resultSymbol))
            {
                return resultSymbol;
            }

            resultSymbol = symbol.VelleMexSymbol.Root + "/" + symbol.VelleMexSymbol.BaseCurrency;
            if (IsJALMEREXSymbol(resultSymbol))
            {
                return resultSymbol;
            }

            return string.Empty;
        }

        private void OnSymbolSubscribed(string symbol)
        {
            SymbolDescription jalmerexSymbol = connection.Symbols.FirstOrDefault(
                symbolDescr => string.Compare(symbolDescr.Symbol, symbol, StringComparison.OrdinalIgnoreCase) == 0);

            // Unknown symbols still get a reply, marked Valid = false.
            if (jalmerexSymbol == null)
            {
                pluginHost.SendSymbol(symbol, new SymbolData(symbol) { Valid = false });
                return;
            }

            pluginHost.SendSymbol(
                symbol,
                new SymbolData(symbol)
                    {
                        MinMovement = jalmerexSymbol.MinMovement,
                        PriceScale = jalmerexSymbol.PriceScale,
                        PointValue = jalmerexSymbol.BigPointValue,
                        PriceType = SymbolPriceType.Decimal,
                        Type = jalmerexSymbol.InstrumentType.ToSymbolType(),
                        Valid = true
                    });
        }

        private string SymbolInRightCase(IInputSymbol symbol)
        {
            // First would throw if nothing matched, so this is only reached after IsJALMEREXSymbol
            // has confirmed a match.
            return
                connection.Symbols.First(
                    symbolInfo => string.Compare(symbolInfo.Symbol, symbol.Symbol, StringComparison.OrdinalIgnoreCase) == 0)
                    .Symbol;
        }

        private bool IsJALMEREXSymbol(string symbol)
        {
            return
                connection.Symbols.Any(
                    symbolInfo => string.Compare(symbolInfo.Symbol, symbol, StringComparison.OrdinalIgnoreCase) == 0);
        }
    }
}
