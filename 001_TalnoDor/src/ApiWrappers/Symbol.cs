/*
 * Holds reference data for one symbol and exchange and converts it to SymbolData once both that
 * record and the contract's price scale are available, as ReadyToSend checks.
 */
using System.Collections.Generic;

using com.omnesys.rapi;

using MiroZa.quaviRel.Trading;

namespace TalnoDor.ApiWrappers
{
	internal class Symbol
	{
		/// <summary>
		/// Only futures are mapped; any other InstrumentType makes ToSymbolData throw
		/// KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<string, SymbolType> s_typeConversion = new Dictionary<string, SymbolType>
		{
			{ "Future", SymbolType.Future }
		};
		private readonly Contract m_contract;

		public Symbol(string symbol, string exchange)
		{
			m_contract = new Contract(symbol, exchange);
		}

		public string Id => (string)m_contract;
		public RefDataInfo info { get; set; }
		private PriceScale PriceInfo => Connection.PriceScales[(string)m_contract];

		public bool ReadyToSend => info != null && Connection.PriceScales.ContainsKey((string)m_contract);

		public bool ErrorOccured => info != null && info.RpCode == 7;

		/// <summary>
		/// Call only when ReadyToSend is true, since it dereferences info and reads the contract's
		/// price scale through PriceInfo.
		/// </summary>
		public SymbolData ToSymbolData()
		{
			return new SymbolData(Id)
			{
				Valid = !ErrorOccured,
				Exchange = m_contract.Exchange,
				Description = info.Description,
				BaseCurrency = info.Currency,
				Type = s_typeConversion[info.InstrumentType],
				PointValue = info.SinglePointValue,
				PriceType = PriceInfo.Type,
				PriceScale = PriceInfo.Scale,
				MinMovement = PriceInfo.MinMovement,
				MinMovement2 = PriceInfo.MinMovement2
			};
		}
	}
}
