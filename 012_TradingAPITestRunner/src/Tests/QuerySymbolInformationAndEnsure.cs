/*
 * Maps one configured symbol to the plug-in's name and subscribes to it. SymbolData events are
 * collected until at least one arrives. The test then requires exactly one reply and compares it
 * with the configured expectations.
 */
using System.Linq;
using MiroZa.quaviRel.Trading;

using System.Collections.Generic;
using System.Diagnostics;

namespace TradingAPITestRunner.Tests
{
    class QuerySymbolInformationAndEnsure : BaseConnectionAction
    {
        public static void Do(TestSymbol symbol)
        {
            var results = new List<SymbolData>();

            ManagedPluginHost.SymbolDataEventHandler handler = (SymbolData data) => 
            {
                // Locked so that concurrent event calls don't corrupt the list.
                lock (results)
                {
                    results.Add(data);
                }
            };

            Trace.TraceInformation("Mapping symbol name '{0}'...", symbol.UserInput.OriginalUserInput);
            string name = Connection.Plugin.MapSymbolFrom(symbol.UserInput);
            IsFalse(string.IsNullOrEmpty(name), "Symbol could not be mapped");

            Trace.TraceInformation("Requesting '{0}'...", name);
            // Attached before subscribing so that a reply raised during SubscribeSymbol itself is
            // not missed.
            Connection.Plugin.OnSymbolDataEventHandler += handler;
            try
            {
                Connection.Plugin.SubscribeSymbol(name);

                Ensure(() => results.Count > 0, "single symbol information reply expected.");
            }
            finally
            {
                // Runs on timeout as well, so the handler and subscription are removed even when
                // the wait fails.
                Connection.Plugin.OnSymbolDataEventHandler -= handler;
                Connection.Plugin.UnsubscribeSymbol(name);
            }

            // Every reply that arrived before the unsubscribe counts, so a second reply fails
            // here.
            IsTrue(results.Count == 1, "exactly one symbol information reply is expected.");

            SymbolData result = results.First();
            if (result.Valid)
            {
                Trace.TraceInformation("Received symbol '{0}' information: {1} | {2} | {3} / {4} | {5}.",
                            name, result.Id, result.Type, result.MinMovement, result.PriceScale, result.PriceType);
                
                // Only the values set in the configured symbol are compared.
                if (symbol.MinMovement.HasValue)
                    IsEqual(result.MinMovement, symbol.MinMovement.Value, "Minimum movement");

                if (symbol.PriceScale.HasValue)
                    IsEqual(result.PriceScale, symbol.PriceScale.Value, "Price scale");
                
                if (symbol.PointValue.HasValue)
                    IsEqual(result.PointValue, symbol.PointValue.Value, "Point value");
            }
            else
            {
                // A missing reply for a symbol configured as valid is logged as an error without
                // throwing. For a symbol configured as invalid, it is the expected outcome.
                if (symbol.Valid)
                {
                    Trace.TraceError("Failed to retrieve symbol '{0}' information.", symbol.UserInput.OriginalUserInput);
                }
                else
                {
                    Trace.TraceInformation("Received NO symbol '{0}' information, as expected.", symbol.UserInput.OriginalUserInput);
                }
            }
        }
    }
}
