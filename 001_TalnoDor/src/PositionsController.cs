/*
 * Keeps one Position per account and contract in Connection.Positions and sends the host its data
 * on every P&L update. The key is the account id followed by the contract string, e.g. "A1" and
 * "ESZ" give "A1ESZ". UpdatePositionsBySymbol resends stored positions whose key contains a
 * symbol.
 */
using System;
using System.Linq;
using MiroZa.quaviRel.Trading;
using com.omnesys.rapi;
using TalnoDor.ApiWrappers;

namespace TalnoDor
{
    class PositionsController
    {
        private IPluginHost m_pluginHost;

        public PositionsController(IPluginHost pluginHost)
        {
            m_pluginHost = pluginHost;
        }

        public void OnPositionUpdate(PnlInfo info)
        {
            // A zero position neither creates nor updates an entry and sends nothing, so a stored
            // position that goes flat keeps its last P&L.
            if (info.Position == 0)
            {
                return; // files only those instruments with non-zero position;
            }

            var symbol = new Contract(info);
            var key = info.Account.AccountId + (string)symbol;

            Position position = null;

            if (Connection.Positions.ContainsKey(key))
            {
                position = Connection.Positions[key];
            }
            else
            {
                position = new Position(info);
                Connection.Positions[key] = position;
            }

            position.PnlInfo = info;

            m_pluginHost.SendPosition(position.ToPositionData());
        }

        internal void UpdatePositionsBySymbol(string symbol)
        {
            // The match is a substring test on the joined key, so "ES" selects "A1ESZ" and any
            // other key containing those letters, including ones where they fall inside the
            // account id.
            foreach (Position position in Connection.Positions.Where(pair => pair.Key.Contains(symbol)).Select(pair => pair.Value))
            {
                m_pluginHost.SendPosition(position.ToPositionData());
            }
        }
    }
}
