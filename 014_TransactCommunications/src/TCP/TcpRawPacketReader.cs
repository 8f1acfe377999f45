using System;

namespace Transact.Communications.TCP
{
    /// <summary>
    /// Reassembles packets from the bytes a socket delivers. The socket reads into ReceiveBuffer;
    /// Append moves those bytes into the current packet, which may take several reads (the header
    /// too may arrive in pieces), and returns the bytes beyond the packet once it is complete.
    /// Each packet gets a fresh PacketData array.
    /// </summary>
    public class TcpRawPacketReader : TcpRawPacket
    {
        private byte[] _ReceiveBuffer;
        private byte[] _HeaderBytes = new byte[HeaderSize];
        private int _HeaderRead;
        private int _DataRead;
        private bool _PacketComplete;

        public TcpRawPacketReader(int bufferSize)
        {
            _ReceiveBuffer = new byte[bufferSize];
        }

        public byte[] ReceiveBuffer
        {
            get { return _ReceiveBuffer; }
        }

        public bool PacketComplete
        {
            get { return _PacketComplete; }
        }

        /// <summary>
        /// Adds the first length bytes of ReceiveBuffer to the current packet.
        /// </summary>
        public byte[] Append(int length)
        {
            return AddBytes(_ReceiveBuffer, length);
        }

        /// <summary>
        /// Starts a new packet from the given bytes.
        /// </summary>
        public byte[] NewPacket(byte[] data, int length)
        {
            ResetPacket();
            return AddBytes(data, length);
        }

        public void ResetPacket()
        {
            _HeaderRead = 0;
            _DataRead = 0;
            _PacketComplete = false;
            _Header = new TcpPacketHeader();
            _PacketData = null;
        }

        private byte[] AddBytes(byte[] data, int length)
        {
            int used = 0;
            if (_HeaderRead < HeaderSize)
            {
                used = Math.Min(HeaderSize - _HeaderRead, length);
                Buffer.BlockCopy(data, 0, _HeaderBytes, _HeaderRead, used);
                _HeaderRead += used;
                if (_HeaderRead < HeaderSize)
                    return new byte[0];

                _Header._PacketType = _HeaderBytes[0];
                _Header._PacketSize = BitConverter.ToUInt16(_HeaderBytes, 1);
                _PacketData = new byte[_Header._PacketSize];
            }

            int count = Math.Min(_PacketData.Length - _DataRead, length - used);
            Buffer.BlockCopy(data, used, _PacketData, _DataRead, count);
            _DataRead += count;
            used += count;
            _PacketComplete = _DataRead == _PacketData.Length;

            byte[] rest = new byte[length - used];
            Buffer.BlockCopy(data, used, rest, 0, rest.Length);
            return rest;
        }
    }
}
