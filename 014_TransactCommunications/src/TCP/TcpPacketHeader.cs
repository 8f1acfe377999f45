/*
 * Lays out a packed three-byte packet header: a type byte, then a 16-bit size.
 */
using System.Runtime.InteropServices;

namespace Transact.Communications.TCP
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)] 
    public struct TcpPacketHeader
    {
      public byte _PacketType;
      public ushort _PacketSize;
    } 
}
