/*
 * Defines packet type codes reserved at the top of the byte range, plus error codes carried in
 * disconnect reports.
 */
namespace Transact.Communications
{
    public enum ReservedPacketTypes : int
    {
        KeepAliveResponse = 253,
        KeepAlive = 254,
        SessionID = 255,
    }

    public enum TcpErrorCodes : int
    {
        SocketClosed = 0,
        InvalidPacket = 1,
        SocketReadException = 2,
        SocketSendException = 3,
        ConnectError = 4,
    }
}
