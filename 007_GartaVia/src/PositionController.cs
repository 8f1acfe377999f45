/*
 * Sends every position of every account to the host and then ends the position history; after
 * SubscribeToUpdates, each PositionChanged resends that position. Each record's ID joins the
 * account Spec and the contract symbol with a slash, so account "A1" and symbol "XYZ" give
 * "A1/XYZ", and Quantity is the net position.
 */
using GF.Api;
using GF.Api.Accounts;
using MiroZa.quaviRel.Trading;

namespace GartaVia
{
    sealed class PositionController : BaseController
    {
        public PositionController(IPluginHost pluginHost, IGFClient gfClient)
            : base(pluginHost, gfClient)
        {
        }

        protected override void SendHistory()
        {
            foreach (var account in m_gfClient.Accounts.Get())
                foreach (var position in account.Positions)
                    m_pluginHost.SendPosition(ToPositionData(position));
            m_pluginHost.EndPositionHistory();
        }

        public override void SubscribeToUpdates()
        {
            m_gfClient.Accounts.PositionChanged += (client, e) => m_pluginHost.SendPosition(ToPositionData(e.Position));
        }

        static PositionData ToPositionData(Position position)
        {
            return new PositionData(position.Account.Spec + "/" + position.Contract.Symbol, position.Contract.Symbol)
            {
                Account = position.Account.Spec,
                Quantity = position.Net,
                AveragePrice = position.AveragePrice,
                RealizedProfitLoss = position.RealizedPnL
            };
        }
    }
}
