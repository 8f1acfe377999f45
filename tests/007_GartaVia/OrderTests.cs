/*
 * Places, replaces and cancels orders through HostedPlugin.Request, which returns null on success
 * or the error text, and then waits with PumpUntil for the matching order, execution and position
 * records. Other tests check that the broker's refusals come back as Request errors, and which
 * domains and read-only flags the plug-in gives the order ticket when placing and when replacing.
 */
using MiroZa.quaviRel.Trading;
using System.Linq;
using Xunit;

namespace Tests.GartaVia
{
    [Collection("GartaVia")]
    public class OrderTests
    {
        [Fact]
        public void ALimitOrderIsPlacedReplacedAndCancelled()
        {
            using (var hosted = HostedPlugin.Connected())
            {
                var order = HostedPlugin.Order("ESZ6", "Limit", OrderAction.Buy, 1, 1000);
                Assert.Null(hosted.Request(hosted.Plugin.PlaceOrder, order));
                // The order's Id is read after placing and used to match the records that follow.
                string id = order.Id;
                Assert.True(hosted.PumpUntil(() => hosted.Orders.Any(o => o.Id == id && (OrderState)o["state"] == OrderState.Working)));

                // The same record is edited and sent back, with quantity as an int and limit-price
                // as a double, the types the later casts unbox.
                order["quantity"] = 3;
                order["limit-price"] = 1001.0;
                Assert.Null(hosted.Request(hosted.Plugin.ReplaceOrder, order));
                Assert.True(hosted.PumpUntil(() => hosted.Orders.Any(o => o.Id == id && (int)o["quantity"] == 3 && (double)o["limit-price"] == 1001)));

                Assert.Null(hosted.Request(hosted.Plugin.CancelOrder, order));
                Assert.True(hosted.PumpUntil(() => hosted.Orders.Any(o => o.Id == id && (OrderState)o["state"] == OrderState.Canceled)));

                // A second cancel fails with this reason because the order is no longer working.
                Assert.Equal("The order is not working", hosted.Request(hosted.Plugin.CancelOrder, order));
            }
        }

        [Fact]
        public void AMarketOrderFillsWithAnExecutionAndAPositionUpdate()
        {
            using (var hosted = HostedPlugin.Connected())
            {
                // Waits for the position history first, and Last then takes the newest DEMO-1/ESZ6
                // quantity as the baseline.
                Assert.True(hosted.PumpUntil(() => hosted.Positions.Any()));
                int before = (int)hosted.Positions.Last(p => p.Id == "DEMO-1/ESZ6")["quantity"];

                var order = HostedPlugin.Order("ESZ6", "Market", OrderAction.Buy, 2);
                Assert.Null(hosted.Request(hosted.Plugin.PlaceOrder, order));

                Assert.True(hosted.PumpUntil(() => hosted.Orders.Any(o => o.Id == order.Id && (OrderState)o["state"] == OrderState.Filled)));
                Assert.True(hosted.PumpUntil(() => hosted.Executions.Any(e => (string)e["order"] == order.Id && (int)e["quantity"] == 2)));
                // A buy of 2 raises the newest position quantity by two, for example from 5 to 7.
                Assert.True(hosted.PumpUntil(() => (int)hosted.Positions.Last(p => p.Id == "DEMO-1/ESZ6")["quantity"] == before + 2));
            }
        }

        [Fact]
        public void TheBrokersRefusalFailsTheRequest()
        {
            using (var hosted = HostedPlugin.Connected())
            {
                // A Limit order without limit-price and an unknown contract are each refused, and
                // the broker's reason becomes Request's result.
                Assert.Equal("The order type needs a limit price", hosted.Request(hosted.Plugin.PlaceOrder, HostedPlugin.Order("ESZ6", "Limit", OrderAction.Sell, 1)));
                Assert.Equal("Unknown contract", hosted.Request(hosted.Plugin.PlaceOrder, HostedPlugin.Order("ZZZ9", "Market", OrderAction.Sell, 1)));
            }
        }
    

        [Fact]
        public void TheOrderTicketOffersTheBrokersTypesAndThePricesTheTypeUses()
        {
            using (var hosted = HostedPlugin.Connected())
            {
                var order = HostedPlugin.Order("ESZ6", "Stop", OrderAction.Sell, 1);

                // For a stop order being placed, the limit price is read-only, while the stop
                // price and the type stay editable.
                var placing = hosted.Plugin.GetDomains(order, true);
                Assert.Contains("Market If Touched", placing.GetDomain("type").Cast<string>());
                Assert.Contains("DEMO-1", placing.GetDomain("account").Cast<string>());
                Assert.True(placing.GetReadonly("limit-price"));
                Assert.False(placing.GetReadonly("stop-price"));
                Assert.False(placing.GetReadonly("type"));

                var replacing = hosted.Plugin.GetDomains(order, false);
                // When replacing, the type is fixed but the quantity stays editable.
                Assert.True(replacing.GetReadonly("type"));
                Assert.False(replacing.GetReadonly("quantity"));
            }
        }
    }
}
