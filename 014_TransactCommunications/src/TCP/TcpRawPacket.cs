using System;
using System.Runtime.InteropServices;

namespace Transact.Communications.TCP
{
    /// <summary>
    /// One framed packet: the TcpPacketHeader (a type byte, then the payload size as a
    /// little-endian ushort) followed by the payload. PacketSize is the payload size alone.
    /// </summary>
    public class TcpRawPacket
    {
        public static readonly int HeaderSize = Marshal.SizeOf(typeof(TcpPacketHeader));

        protected TcpPacketHeader _Header;
        protected byte[] _PacketData;

        public byte PacketType
        {
            get { return _Header._PacketType; }
        }

        public int PacketSize
        {
            get { return _Header._PacketSize; }
        }

        public byte[] PacketData
        {
            get { return _PacketData; }
        }

        /// <summary>
        /// The packet as it goes on the wire, header first.
        /// </summary>
        public byte[] GetPacketBuffer()
        {
            byte[] buffer = new byte[HeaderSize + PacketSize];
            buffer[0] = _Header._PacketType;
            BitConverter.GetBytes(_Header._PacketSize).CopyTo(buffer, 1);
            Buffer.BlockCopy(_PacketData, 0, buffer, HeaderSize, PacketSize);
            return buffer;
        }
    }
}
