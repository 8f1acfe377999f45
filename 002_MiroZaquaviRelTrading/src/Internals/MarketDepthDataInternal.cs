/*
 * Market-depth record for the MarketDepth topic, keyed by the symbol passed in. Each side is held
 * as separate price, size and market maker id arrays. Their field ids are the same column ids that
 * MarketDepthDataContent's indexer handles.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Internals
{
	[Topic(TopicType.MarketDepth)]
	sealed class MarketDepthDataInternal: RecordData
	{
		public MarketDepthDataInternal(string symbol)
		{
			// Id is the only value set here; every array stays null until assigned.
			Id = symbol;
		}

		[StandardField("ask.price")]
		public double[] AskPrices
		{
			set;get;
		}

		[StandardField("ask.size")]
		public int[] AskSizes
		{
			get; set;
		}

		[StandardField("ask.mmid")]
		public string[] AskMMIDs
		{
			get; set;
		}


		[StandardField("bid.price")]
		public double[] BidPrices
		{
			set;get;
		}

		[StandardField("bid.size")]
		public int[] BidSizes
		{
			get; set;
		}

		[StandardField("bid.mmid")]
		public string[] BidMMIDs
		{
			get; set;
		}
	}
}
