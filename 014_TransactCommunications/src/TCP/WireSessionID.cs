using System;

namespace Transact.Communications.TCP
{
    /// <summary>
    /// The payload of a SessionID packet: the ID as a four-byte little-endian Int32, as
    /// TATcpSession.SetSessionID reads it.
    /// </summary>
    public struct WireSessionID
    {
        public int SessionID;

        public WireSessionID(int sessionID)
        {
            SessionID = sessionID;
        }

        public byte[] ToArray()
        {
            return BitConverter.GetBytes(SessionID);
        }
    }
}
