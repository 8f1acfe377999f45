/*
 * Values start at 0, so default(enumConnectionState) is CONNECTING.
 */
namespace Transact.CommonEnums
{
    public enum enumConnectionState
    {
        CONNECTING = 0,
        CONNECTED = 1,
        DISCONNECTED = 2,
        RECONNECTING = 3
    }
}
