/*
 * Connection-state record that keeps all of its values in one internal data object and forwards
 * every property to it. Each constructor chains into the four-argument one. The text defaults to
 * the state's name and the environment defaults to Live, so new ConnectionStateData(state) carries
 * state.ToString() and ConnectionEnvironment.Live.
 */
using MiroZa.quaviRel.Trading.Internals;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Trading API record data class which stores the state of connection between trading API plugin
    /// and the server
    /// </summary>
    public sealed class ConnectionStateData : IRecordData
    {
        /// <summary>
        /// Sole store for the record's values. The IRecordData content is also taken from this
        /// object.
        /// </summary>
        ConnectionStateDataInternal m_data;
        /// <summary>
        /// Passes the state's name as the text, and then chains through the two-argument form,
        /// which supplies Live.
        /// </summary>
        public ConnectionStateData(ConnectionState state)
            : this(state, state.ToString())
        {
        }

        public ConnectionStateData(ConnectionState state, string text)
            : this(state, text, ConnectionEnvironment.Live)
        {
        }

        public ConnectionStateData(ConnectionState state, ConnectionEnvironment environment)
            : this(state, state.ToString(), environment)
        {
        }

        /// <summary>
        /// Every other constructor ends here, so this is the only place the internal object is
        /// created.
        /// </summary>
        public ConnectionStateData(ConnectionState state, string text, ConnectionEnvironment environment)
        {
            m_data = new ConnectionStateDataInternal(state, text, environment);
        }

        public ConnectionState State {
            get { return m_data.State; }
            set { m_data.State = value; }
        }

        public string StateText {
            get { return m_data.StateText; }
            set { m_data.StateText = value; }
        }

        public ConnectionEnvironment Environment {
            get { return m_data.Environment; }
            set { m_data.Environment = value; }
        }

        /// <summary>
        /// This flag and StrategiesCanOnlyApply are nullable, so the record can carry no value for
        /// them at all.
        /// </summary>
        public bool? DataStreamingSupported {
            get { return m_data.DataStreamingSupported; }
            set { m_data.DataStreamingSupported = value; }
        }

        public string Broker {
            get { return m_data.Broker; }
            set { m_data.Broker = value; }
        }

        public bool? StrategiesCanOnlyApply {
            get { return m_data.StrategiesCanOnlyApply; }
            set { m_data.StrategiesCanOnlyApply = value; }
        }

        /// <summary>
        /// Id also lives in the internal object, so the wrapper keeps no state of its own.
        /// </summary>
        public string Id { get { return m_data.Id; } set { m_data.Id = value; } }
        /// <summary>
        /// Explicit implementation keeps Content off the public surface, so callers reach it only
        /// through IRecordData.
        /// </summary>
        IRecordDataContent IRecordData.Content { get { return m_data.Content; } }
    }
}
