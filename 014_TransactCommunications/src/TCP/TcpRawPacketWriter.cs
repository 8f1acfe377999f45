namespace Transact.Communications.TCP
{
    /// <summary>
    /// Builds packets to send. The payload must fit the header's two-byte size field.
    /// </summary>
    public class TcpRawPacketWriter : TcpRawPacket
    {
        public static TcpRawPacket CreatePacketFromBytes(short packetType, byte[] buffer)
        {
            TcpRawPacketWriter packet = new TcpRawPacketWriter();
            packet._Header._PacketType = (byte)packetType;
            packet._Header._PacketSize = checked((ushort)buffer.Length);
            packet._PacketData = buffer;
            return packet;
        }
    }
}
