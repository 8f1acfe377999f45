/*
 * Wraps the broker's profit-and-loss record for one account and contract and converts it to
 * PositionData, adding open P/L in price points when the contract's price scale is known.
 */
using System;

using com.omnesys.rapi;

using MiroZa.quaviRel.Trading;

namespace TalnoDor.ApiWrappers
{
	class Position
	{
		/// <summary>
		/// Built once from the constructor's info; assigning PnlInfo later does not rebuild it.
		/// </summary>
		private readonly Contract m_contract;

		public Position(PnlInfo info)
		{
			m_contract = new Contract(info);
			PnlInfo = info;
		}

		public PnlInfo PnlInfo { get; set; }

		public PositionData ToPositionData()
		{
			var ret = new PositionData(PnlInfo.Account.AccountId + (string)m_contract, (string)m_contract)
			{
				Symbol = (string)m_contract,
				Account = PnlInfo.Account.AccountId,
				AveragePrice = PnlInfo.AvgOpenFillPrice,
				Quantity = PnlInfo.Position,
				OpenPL = PnlInfo.OpenPnl,
				RealizedProfitLoss = PnlInfo.ClosedPnl
			};
			if (Connection.PriceScales.ContainsKey((string)m_contract))
			{
				PriceScale scale = Connection.PriceScales[(string)m_contract];
				int? dividingNumber = scale.Type == MiroZa.quaviRel.Trading.SymbolPriceType.Fractional ? scale.MinMovement2 : scale.MinMovement;
				// Divides by MinMovement2 for fractional prices, else MinMovement: OpenPnl 12.5,
				// Scale 100, MinMovement 25 gives 50.
				ret.OpenPLPoints = PnlInfo.OpenPnl == 0 ? 0 : Convert.ToInt32((PnlInfo.OpenPnl * scale.Scale) / dividingNumber);
			}

			return ret;
		}
	}
}
