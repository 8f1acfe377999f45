/*
 * Names the data topics: trading records, messages, symbols, connection state, quotes and market
 * depth.
 */
using MiroZa.quaviRel.Trading.Internals;

namespace MiroZa.quaviRel.Trading.Internals
{
    public enum TopicType
    {
        Order,
        Position,
        Account,
        Execution,

        Message,

        Symbol,
        
        Connection,
        Quote,
        MarketDepth
    }
}
