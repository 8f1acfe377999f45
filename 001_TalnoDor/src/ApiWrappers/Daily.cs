/*
 * Builds a per-symbol quote snapshot from separate market data events. Each event becomes a
 * DailyDiff whose Daily has only that event's fields set. Merge copies those set fields into a
 * running Daily, and an implicit conversion turns the result into QuoteData.
 */
using com.omnesys.rapi;
using MiroZa.quaviRel.Trading;

namespace TalnoDor.ApiWrappers {
    class Daily {
        /// <summary>
        /// The wrapped Daily's symbol is the contract's "symbol.exchange" string, through
        /// Contract's implicit conversion to string. Fields the event does not carry stay null.
        /// </summary>
        public class DailyDiff {
            public Daily data;

            public DailyDiff (AskInfo info, Contract contract) {
                data = new Daily(contract);
                // A zero-size ask leaves both price and size null, so Merge keeps the previous ask
                // instead of overwriting it with an empty level; the bid constructor does the
                // same.
                if (info.Size == 0)
                    return;
                data.ask = info.Price;
                data.askSize = info.Size;
            }
            public DailyDiff (BidInfo info, Contract contract) {
                data = new Daily(contract);
                if (info.Size == 0)
                    return;
                data.bid = info.Price;
                data.bidSize = info.Size;
            }
            public DailyDiff (HighPriceInfo info, Contract contract) {
                data = new Daily(contract);
                data.high = info.Price;
            }
            public DailyDiff (LowPriceInfo info, Contract contract) {
                data = new Daily(contract);
                data.low = info.Price;
            }
            public DailyDiff (TradeInfo info, Contract contract) {
                data = new Daily(contract);
                data.trade = info.Price;
            }
            public DailyDiff (TradeVolumeInfo info, Contract contract) {
                data = new Daily(contract);
                data.tradeSize = info.TotalVolume;
            }
        }

        public Daily (string symbol) {
            this.symbol = symbol;
        }

        /// <summary>
        /// Copies only fields the diff has set, so a trade diff changes trade and nothing else. The
        /// diff's own symbol is not checked, so the caller must merge only diffs for this symbol.
        /// </summary>
        public void Merge (DailyDiff diff) {
            if (diff.data.ask.HasValue)
                ask = diff.data.ask.Value;
            if (diff.data.askSize.HasValue)
                askSize = diff.data.askSize.Value;
            if (diff.data.bid.HasValue)
                bid = diff.data.bid.Value;
            if (diff.data.bidSize.HasValue)
                bidSize = diff.data.bidSize.Value;
            if (diff.data.high.HasValue)
                high = diff.data.high.Value;
            if (diff.data.low.HasValue)
                low = diff.data.low.Value;
            if (diff.data.trade.HasValue)
                trade = diff.data.trade.Value;
            if (diff.data.tradeSize.HasValue)
                tradeSize = diff.data.tradeSize.Value;
        }

        /// <summary>
        /// Fields never received by Merge stay null in the resulting QuoteData.
        /// </summary>
        public static implicit operator QuoteData (Daily d) {
            return new QuoteData(d.symbol) {
                AskPrice = d.ask,
                AskSize = d.askSize,
                BidPrice = d.bid,
                BidSize = d.bidSize,
                High = d.high,
                Low = d.low,
                TradePrice = d.trade,
                TradeSize = d.tradeSize
            };
        }

        public string symbol;
        public double? high;
        public double? low;
        public double? bid;
        public double? ask;
        public double? trade;
        public int? bidSize;
        public int? askSize;
        public int? tradeSize;
    }
}
