/*
 * Answers the plugin host's symbol subscriptions with symbol data once the API has supplied it.
 * Subscribing registers a Symbol in the shared Connection.Symbols and asks the API to subscribe.
 * Reference data and price increment callbacks then fill in that shared state. ProcessSymbols
 * sends each failed or ready symbol to the host and drops it. Dispose unhooks the host events.
 */
using com.omnesys.rapi;
using MiroZa.quaviRel.Trading;
using TalnoDor.ApiWrappers;
using System;
using System.Collections.Generic;

namespace TalnoDor {
    sealed class SymbolInfoController : IDisposable {
        IPluginHost m_pluginHost;
        WeltenoPlugin m_plugin;
        public SymbolInfoController (IPluginHost pluginHost, WeltenoPlugin plugin) {
            m_pluginHost = pluginHost;
            m_plugin = plugin;

            m_pluginHost.SymbolSubscribed += OnSymbolSubscribed;
            m_pluginHost.SymbolUnsubscribed += OnSymbolUnsubscribed;
        }
        public void Dispose () {
            m_pluginHost.SymbolSubscribed -= OnSymbolSubscribed;
            m_pluginHost.SymbolUnsubscribed -= OnSymbolUnsubscribed;
        }
        public void SymbolPriceIncrReceived (PriceIncrInfo info) {
            if (info.Rows.Count == 0)
                return;

            Contract contract = new Contract(info.Symbol, info.Exchange);
            PriceScale scale = new PriceScale(info);

            // Positions are refreshed only when this contract's price scale is new or differs from
            // the stored one.
            if (Connection.PriceScales.ContainsKey(contract) && Connection.PriceScales[contract] == scale)
                return;
            Connection.PriceScales[contract] = scale;

            m_plugin.PositionsController.UpdatePositionsBySymbol(contract);
        }
        public void RefDataReceived (RefDataInfo info) {
            Contract contract = new Contract(info.Symbol, info.Exchange);
            // Expects the entry that OnSymbolSubscribed added for this contract.
            Connection.Symbols[contract].info = info;
        }
        public void ProcessSymbols () {
            // Removals wait until after the loop, so the collection is not changed while its
            // values are enumerated.
            List<string> symbolsToRemove = new List<string>();

            foreach(Symbol symbol in Connection.Symbols.Values) {
                if (symbol.ErrorOccured) {
                    m_pluginHost.SendSymbol(symbol.Id, new SymbolData(symbol.Id) { Valid = false });
                    symbolsToRemove.Add(symbol.Id);
                }
                else if (symbol.ReadyToSend){
                    m_pluginHost.SendSymbol(symbol.Id, symbol.ToSymbolData());
                    symbolsToRemove.Add(symbol.Id);
                }
            }

            foreach (string symbol in symbolsToRemove)
                Connection.Symbols.Remove(symbol);
        }

        void OnSymbolSubscribed (string symbol) {
            Contract contract = new Contract(symbol);

            // Text without exactly one '.' between non-blank parts is answered at once as invalid
            // and never reaches the API.
            if (!contract.IsValid) {
                m_pluginHost.SendSymbol(symbol, new SymbolData(symbol) { Valid = false });
                return;
            }

            // The contract converts implicitly to its "symbol.exchange" string key, which matches
            // the subscribed text in the two-part case.
            Connection.Symbols.Add(contract, new Symbol(contract.Symbol, contract.Exchange));
            WeltenoApiConnector.instance().SubscribeSymbol(contract.Exchange, contract.Symbol);
        }
        void OnSymbolUnsubscribed (string symbol) {
            Contract contract = new Contract(symbol);

            if (Connection.Symbols.ContainsKey(contract))
                Connection.Symbols.Remove(contract);
        }
    }
}
