/*
 * Quote record for the Quote topic, keyed by symbol id. It holds last trade, best bid and ask, and
 * high and low as nullable fields, so each one can be left unset. Content caches the GetContent
 * result on its first read.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;
namespace MiroZa.quaviRel.Trading.Internals
{
	[Topic(TopicType.Quote)]
	sealed class QuoteDataInternal: RecordData
	{
		private IRecordDataContent m_content;
		/// <summary>
		/// Only Id is assigned, so every quote field starts out null.
		/// </summary>
		public QuoteDataInternal(string symbolId)
		{
			Id = symbolId;
		}

		[StandardField("trade.price")]
		public double? TradePrice
		{
			get; set;
		}

		[StandardField("trade.size")]
		public int? TradeSize
		{
			get; set;
		}

		[StandardField("ask.price")]
		public double? AskPrice
		{
			get; set;
		}

		[StandardField("ask.size")]
		public int? AskSize
		{
			get; set;
		}

		[StandardField("bid.price")]
		public double? BidPrice
		{
			get; set;
		}

		[StandardField("bid.size")]
		public int? BidSize
		{
			get; set;
		}

		[StandardField("high")]
		public double? High
		{
			get; set;
		}

		[StandardField("low")]
		public double? Low
		{
			get; set;
		}

		public IRecordDataContent Content
		{
			get
			{
				// The first read caches GetContent's result in m_content.
				return m_content != null ? m_content : (m_content = GetContent(this));
			}
		}
	}
}
