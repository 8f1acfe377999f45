/*
 * Explicit values fix each member's integer, so renumbering changes what other code reads.
 */
namespace Transact.WireTypes
{
    public enum UDPPacketType
    {
        UDPLogin = 0,
        UDPPunchThrough = 1
    }
}
