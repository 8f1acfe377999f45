using System;

namespace TAWireTypesCPPWrapper
{
    /// <summary>
    /// Holds an encoded packet together with per-client data, a key and a queue timestamp; the
    /// buffer is kept as given, without copying.
    /// </summary>
    public class WirePacket
    {
        private int _appData;
        /// <summary>
        /// Gets or Sets the Application Data that each cient can take advantage of
        /// </summary>
        public int appData { get { return _appData; } set { _appData = value; } }
        private byte[] _packetBuffer;
        /// <summary>
        /// Gets or Sets the packet's Byte[] information
        /// </summary>
        public byte[] packet { get { return _packetBuffer; } set { _packetBuffer = value; } }

        /// <summary>
        /// Creates the WirePacket with the buffered data
        /// </summary>
        /// <param name="buffer"></param>
        public WirePacket(byte[] buffer)
        {
            // appData stays at 0 with this constructor.
            _packetBuffer = buffer;
        }

        /// <summary>
        /// Creates the WirePacket with the app data and buffered data
        /// </summary>
        /// <param name="appData"></param>
        /// <param name="buffer"></param>
        public WirePacket(int appData, byte[] buffer)
        {
            _appData = appData;
            _packetBuffer = buffer;
        }
        private string _packetKey;
        /// <summary>
        /// Gets or Sets the packet Key
        /// </summary>
        public string packetKey { get { return _packetKey; } set { _packetKey = value; } }
        /// <summary>
        /// Kept boxed as ValueType so any struct timestamp fits; callers must cast back to the type
        /// they stored.
        /// </summary>
        private System.ValueType _timeStamp;
        /// <summary>
        /// Gets or Sets the Timestamp used to determine how long this packet has been in queue
        /// </summary>
        public System.ValueType timeStamp { get { return _timeStamp; } set { _timeStamp = value; } }
    }
}
