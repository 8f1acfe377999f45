/*
 * Connection-state record for the Connection topic. Each property is tied to a standard field id
 * by its attribute. Content resolves the content object once through GetContent and reuses it on
 * later reads.
 */
using System;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Internals
{
	[Topic(TopicType.Connection)]
	sealed class ConnectionStateDataInternal: RecordData
	{
		private IRecordDataContent m_content;
		public ConnectionStateDataInternal(ConnectionState state,string text, ConnectionEnvironment environment)
		{
			State = state;
			StateText = text;
			Environment = environment;
		}

		[StandardField("state")]
		public ConnectionState State
		{
			get; set;
		}

		[StandardField("state-txt")]
		public string StateText
		{
			get; set;
		}

		[StandardField("live-connection")]
		public ConnectionEnvironment Environment
		{
			get; set;
		}

        [StandardField("actual-broker-name")]
        public string Broker
        {
            get; set;
        }

		/// <summary>
		/// Nullable and not set by the constructor, so it stays null until assigned.
		/// </summary>
		[StandardField("streaming-supported")]
		public bool? DataStreamingSupported
		{
			get; set;
		}

        [StandardField("strategies-can-only-apply")]
        public bool? StrategiesCanOnlyApply
        {
            get; set;
        }

		public IRecordDataContent Content
		{
			get
			{
				// The first read calls GetContent and stores the result in m_content, so every
				// later read returns that same instance.
				return m_content != null ? m_content : (m_content = GetContent(this));
			}
		}
	}
}
