/*
 * Symbol definition record for the Symbol topic. It covers name, exchange, currencies, price
 * scaling, symbol type and option terms, each tied to a standard field id. The constructor sets Id
 * and starts PriceType at Neutral; the other non-nullable numbers start at zero. Content caches
 * the GetContent result on its first read.
 */
using System;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Internals
{
	[Topic(TopicType.Symbol)]
	sealed class SymbolDataInternal: RecordData
	{
		private IRecordDataContent m_content;
		public SymbolDataInternal(string id)
		{
			Id = id;
			PriceType = SymbolPriceType.Neutral;
		}
		[StandardField("name")]
		public string Name
		{
			get; set;
		}

		[StandardField("exchange")]
		public string Exchange
		{
			get;set;
		}

		[StandardField("underlying")]
		public string Underlying
		{
			get; set;
		}

		[StandardField("currency")]
		public string BaseCurrency
		{
			get; set;
		}

		[StandardField("currency2")]
		public string QuoteCurrency
		{
			get; set;
		}

		[StandardField("pointvalue")]
		public double PointValue
		{
			get; set;
		}

		[StandardField("minmovement")]
		public int MinMovement
		{
			get; set;
		}

		/// <summary>
		/// Nullable, unlike MinMovement, so it can stay unset instead of defaulting to zero.
		/// </summary>
		[StandardField("minmovement2")]
		public int? MinMovement2
		{
			get; set;
		}

		[StandardField("pricescale")]
		public int PriceScale
		{
			get; set;
		}

		/// <summary>
		/// Nullable, so a symbol's type stays null until it is assigned.
		/// </summary>
		[StandardField("type")]
		public SymbolType? Type
		{
			get; set;
		}

		[StandardField("price-type")]
		public SymbolPriceType PriceType
		{
			get; set;
		}

		[StandardField("description")]
		public string Description
		{
			get; set;
		}

		/// <summary>
		/// The option terms put, strike and expiration are nullable and stay null unless they are
		/// assigned.
		/// </summary>
		[StandardField("put")]
		public SymbolOptionPutCall? PutCall
		{
			get; set;
		}

		[StandardField("strike")]
		public double? Strike
		{
			get; set;
		}

		[StandardField("expiration")]
		public DateTime? Expiration
		{
			get; set;
		}

		public IRecordDataContent Content
		{
			get
			{
				// GetContent runs once; the cached m_content is returned after that.
				return m_content != null ? m_content : (m_content = GetContent(this));
			}
		}
	}
}
