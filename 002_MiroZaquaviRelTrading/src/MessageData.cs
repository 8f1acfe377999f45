using MiroZa.quaviRel.Trading.Internals;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Trading API record data class which stores a text message
    /// </summary>
    public sealed class MessageData : IRecordData
    {
        MessageDataInternal m_data;
        public MessageData(string text)
        {
            m_data = new MessageDataInternal(text);
        }

        public string Text {
            get { return m_data.Text; }
            set { m_data.Text = value; }
        }

        public string Id { get { return string.Empty; } set {  } }
        IRecordDataContent IRecordData.Content { get { return m_data.Content; } }
    }
}
