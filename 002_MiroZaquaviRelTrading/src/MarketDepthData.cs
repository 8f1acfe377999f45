/*
 * Market depth record for one symbol, with bid and ask ladders held as arrays of entries. Each
 * entry holds a price, a size and an optional market-maker id, and the arrays live in a content
 * object created once from the symbol.
 */
using MiroZa.quaviRel.Trading.Internals;
using System.Diagnostics;

namespace MiroZa.quaviRel.Trading
{
    [DebuggerDisplay("{Id}, {Bids.Length} Bid(s), {Asks.Length} Ask(s)")]
    public sealed class MarketDepthData : IRecordData
    {
        /// <summary>
        /// Readonly, so the content object itself never changes and only its arrays are replaced
        /// through the setters.
        /// </summary>
        readonly MarketDepthDataContent content;

        public MarketDepthData(string symbol)
        {
            content = new MarketDepthDataContent(symbol);
        }

        [DebuggerDisplay("{Size} @ {Price}, {MarketMakerID}")]
        public struct Entry
        {
            public double Price;
            public int Size;
            public string MarketMakerID;

            /// <summary>
            /// Size 100 at price 1.25 with maker X gives "100 @ 1.25, X". When the maker is null or
            /// empty it gives "100 @ 1.25".
            /// </summary>
            public override string ToString()
            {
                if (!string.IsNullOrEmpty(MarketMakerID))
                    return string.Format("{0} @ {1}, {2}", Size, Price, MarketMakerID);

                return string.Format("{0} @ {1}", Size, Price);
            }
        }

        public Entry[] Bids {
            get { return content.Bids; }
            set { content.Bids = value; }
        }

        public Entry[] Asks {
            get { return content.Asks; }
            set { content.Asks = value; }
        }

        /// <summary>
        /// Has no setter, unlike the Id of the other records.
        /// </summary>
        public string Id {
            get { return content.Id; }
        }

        IRecordDataContent IRecordData.Content { get { return content; } }
    }
}
