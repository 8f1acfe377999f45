/*
 * Subscribes to quotes and market depth for ESZ6 on a connected plug-in, checks the shape of the
 * records that arrive, and then checks that unsubscribing stops them.
 */
using MiroZa.quaviRel.Trading;
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace Tests.GartaVia
{
    [Collection("GartaVia")]
    public class MarketDataTests
    {
        /// <summary>True when nothing more arrives for three ticks of the stand-in's market.</summary>
        static bool Stopped(HostedPlugin hosted, Func<int> count)
        {
            // Pumps once to take in what is already queued, counts, waits 300 ms, pumps once more
            // and counts again, so any record arriving in between makes the result false.
            hosted.PumpUntil(() => true);
            int before = count();
            Thread.Sleep(300);
            hosted.PumpUntil(() => true);
            return count() == before;
        }

        [Fact]
        public void QuotesComeAfterSubscribeAndStopAfterUnsubscribe()
        {
            using (var hosted = HostedPlugin.Connected())
            {
                hosted.Plugin.SubscribeQuote("ESZ6");

                // Two records show delivery repeating rather than a single snapshot.
                Assert.True(hosted.PumpUntil(() => hosted.Quotes.Count >= 2));
                // Every quote must be for ESZ6, with bid below ask and low not above high.
                Assert.All(hosted.Quotes, q => Assert.True(q.Id == "ESZ6" && q.BidPrice < q.AskPrice && q.Low <= q.High));

                hosted.Plugin.UnsubscribeQuote("ESZ6");
                Assert.True(Stopped(hosted, () => hosted.Quotes.Count));
            }
        }

        [Fact]
        public void DepthComesAfterSubscribeAndStopsAfterUnsubscribe()
        {
            using (var hosted = HostedPlugin.Connected())
            {
                hosted.Plugin.SubscribeMarketDepth("ESZ6");

                Assert.True(hosted.PumpUntil(() => hosted.Depths.Count >= 2));
                var depth = hosted.Depths.Last();
                Assert.Equal("ESZ6", depth.Id);
                Assert.Equal(5, depth.Bids.Length);
                // Five bid levels, best first: the top bid sits below the top ask, and the second
                // bid is below the first.
                Assert.True(depth.Bids[0].Price < depth.Asks[0].Price && depth.Bids[1].Price < depth.Bids[0].Price);

                hosted.Plugin.UnsubscribeMarketDepth("ESZ6");
                Assert.True(Stopped(hosted, () => hosted.Depths.Count));
            }
        }
    }
}
