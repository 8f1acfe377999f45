/*
 * UDP message identifiers; the default value 0 is UDPLogon.
 */
namespace Transact.WireTypes
{
    public enum msgUDPID
    {
        UDPLogon = 0,
        UDPKeepAlive = 1
    }
}
