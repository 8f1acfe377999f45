/*
 * Keeps a depth-of-market book for one symbol: each ask or bid tick overwrites the level at its
 * price, and conversion to MarketDepthData snapshots both sides.
 */
using MiroZa.quaviRel.Trading;
using System.Linq;
using System.Collections.Generic;
using com.omnesys.rapi;

namespace TalnoDor.ApiWrappers
{
	internal class DOM
	{
		string m_symbol;
		Dictionary<double, MarketDepthData.Entry> m_asks = new Dictionary<double, MarketDepthData.Entry>();
		Dictionary<double, MarketDepthData.Entry> m_bids = new Dictionary<double, MarketDepthData.Entry>();

		public DOM(string symbol)
		{
			m_symbol = symbol;
		}

		public AskInfo ask
		{
			set { DispathTick(value, ref m_asks); }
		}

		public BidInfo bid
		{
			set { DispathTick(value, ref m_bids); }
		}

		/// <summary>
		/// Price, Size and Exchange are resolved on the dynamic tick at run time, and a later tick
		/// at the same price replaces that level's size and exchange.
		/// </summary>
		void DispathTick(dynamic tick, ref Dictionary<double, MarketDepthData.Entry> container)
		{
			if (!container.ContainsKey(tick.Price))
				container[tick.Price] = default(MarketDepthData.Entry);

			var entry = container[tick.Price];

			entry.Price         = tick.Price;
			entry.Size          = tick.Size;
			entry.MarketMakerID = tick.Exchange;

			container[tick.Price] = entry;
		}

		/// <summary>
		/// Zero-size levels stay stored but are filtered out here, so a size-0 tick at 101.5 hides
		/// that level from snapshots.
		/// </summary>
		public static implicit operator MarketDepthData(DOM d)
		{
			return new MarketDepthData(d.m_symbol) {
				Asks = d.m_asks.Values.Where(entry => entry.Size != 0).ToArray(),
				Bids = d.m_bids.Values.Where(entry => entry.Size != 0).ToArray()
			};
		}
	}
}
