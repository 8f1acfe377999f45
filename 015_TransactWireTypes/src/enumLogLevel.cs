/*
 * Numbered from FATAL at 0 to DEBUG at 4, so numeric comparisons follow this order.
 */
namespace Transact.WireTypes
{
    public enum enumLogLevel
    {
        FATAL = 0,
        WARNING = 1,
        INFO = 2,
        APPTRACE = 3,
        DEBUG = 4
    }
}
