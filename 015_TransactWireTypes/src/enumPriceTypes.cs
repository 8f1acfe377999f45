/*
 * Price message kinds numbered 0 to 9; explicit values mean inserting a member does not shift
 * existing ones.
 */
namespace Transact.WireTypes
{
    public enum enumPriceTypes
    {
        Depth = 0,
        Trade = 1,
        Settle = 2,
        Close = 3,
        Gap = 4,
        ParseError = 5,
        NewHighLow = 6,
        DontSend = 7,
        BestBidAsk = 8,
        BundledTicks = 9

    }
}
