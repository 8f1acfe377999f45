/*
 * Zero is Ticks, so an unset or default value means Ticks.
 */
namespace Transact.WireTypes
{
    public enum enumPriceLevel
    {
        Ticks = 0,
        All = 1,
        Bundled = 2
    }
}
