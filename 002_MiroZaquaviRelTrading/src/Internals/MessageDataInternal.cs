/*
 * Message record for the Message topic that carries a text. Two further fields, num and time, are
 * marked obsolete but still have standard field ids. Content caches the GetContent result on its
 * first read.
 */
using System;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Internals
{
	[Topic(TopicType.Message)]
	sealed class MessageDataInternal: RecordData
	{
		private IRecordDataContent m_content;
		public MessageDataInternal(string text)
		{
			Text = text;
		}
		/// <summary>
		/// Obsolete only produces a compiler warning; the StandardField attribute on this property
		/// is still present.
		/// </summary>
		[StandardField("num")]
		[Obsolete("This field needs to be removed later.")]
		public int Number
		{
			get; set;
		}

		[StandardField("time")]
		[Obsolete("This field needs to be removed later.")]
		public DateTime Time
		{
			get; set;
		}

		[StandardField("text")]
		public string Text
		{
			get; set;
		}

		public IRecordDataContent Content
		{
			get
			{
				// GetContent is called once, and its result is reused after that.
				return m_content != null ? m_content : (m_content = GetContent(this));
			}
		}
	}
}
