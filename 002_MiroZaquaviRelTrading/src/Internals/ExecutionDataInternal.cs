/*
 * Execution record for the Execution topic, built on SymbolBasedData from an execution id and a
 * symbol id. Each property is tied to a standard field id by its attribute. Content caches the
 * GetContent result on its first read.
 */
using System;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Internals
{
	[Topic(TopicType.Execution)]
	sealed class ExecutionDataInternal:  SymbolBasedData
	{
		private IRecordDataContent m_content;
		/// <summary>
		/// Only the two ids are passed on; every other field keeps its default until it is set.
		/// </summary>
		public ExecutionDataInternal(string id, string symbolId):
			base(id,symbolId)
		{
			
		}
		[StandardField("account")]
		public string Account
		{
			get;set;
		}

		[StandardField("quantity")]
		public int Quantity
		{
			get; set;
		}

		[StandardField("order")]
		public string Order
		{
			get; set;
		}

		[StandardField("exchange")]
		public string Exchange
		{
			get; set;
		}

		[StandardField("price")]
		public double Price
		{
			get; set;
		}

		[StandardField("buy")]
		public bool Buy
		{
			get; set;
		}

		[StandardField("time")]
		public DateTime Time
		{
			get; set;
		}

		public IRecordDataContent Content
		{
			get
			{
				// Calls GetContent once and returns the cached instance after that.
				return m_content != null ? m_content : (m_content = GetContent(this));
			}
		}
	}
}
