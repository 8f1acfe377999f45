using System;
using System.Linq;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using Xunit;

namespace Tests.Norbefen
{
    public class NorbefenPluginTests
    {
        static dynamic D(object o) { return o; }

        NorbefenHarness Connected(NorbefenHarness h)
        {
            h.ClosingMessageBoxes(() => h.Plugin.Connect(h.SignIn()));
            Assert.Equal(ConnectionState.Connected, h.Records<ConnectionStateData>().Last().State);
            return h;
        }

        [Fact]
        public void SignIn_CodeFromSigninPage_GivesToken_OnlyOnce()
        {
            using (var h = new NorbefenHarness())
            {
                IConnectionSettingsPage page = h.Plugin.CreateConnectionSettingsPage();
                page.Form.Show();
                page.Form.Controls.OfType<Button>().Single().PerformClick();
                Assert.Contains(Application.OpenForms.Cast<Form>(), f => f.GetType().Name == "SigninForm");

                string code = h.SigninCode();
                TextBox codeBox = page.Form.Controls.OfType<TextBox>().Single();
                codeBox.Text = code;
                Assert.True(page.OnApply());
                Assert.Equal(32, ((string)D(page.Data).AccessToken).Length);
                Assert.Equal(code, (string)D(page.Data).AuthCode);

                codeBox.Text = code;
                Assert.False(page.OnApply());
                page.Form.Close();
            }
        }

        [Fact]
        public void Connect_ValidToken_SendsAccountsOrdersPositions_ThenDisconnects()
        {
            using (var h = Connected(new NorbefenHarness()))
            {
                Assert.Equal(new[] { "10001", "10002" }, h.Records<AccountData>().Select(a => a.Id).Take(2));
                Assert.Equal(100000, h.Records<AccountData>().First().Balance);
                PositionData ibm = h.Records<PositionData>().Single();
                Assert.Equal(("IBM", 100, 135.0), (ibm.Symbol, ibm.Quantity, ibm.AveragePrice));

                h.Plugin.Disconnect();
                Assert.Equal(ConnectionState.Disconnected, h.Records<ConnectionStateData>().Last().State);
            }
        }

        [Fact]
        public void Connect_ExpiredOrUnknownToken_IsRefused()
        {
            using (var h = new NorbefenHarness())
            {
                h.ClosingMessageBoxes(() => h.Plugin.Connect(h.Settings("anything", DateTime.Now.AddHours(-2))));
                h.ClosingMessageBoxes(() => h.Plugin.Connect(h.Settings("unknown", DateTime.Now)));

                Assert.Equal(new[] { "Norbefen Brokerage Authorization Expired.", "Norbefen Brokerage" }, h.MessageBoxes);
                Assert.Equal(2, h.Records<ConnectionStateData>().Count(s => s.State == ConnectionState.Disconnected));
                Assert.DoesNotContain(h.Records<ConnectionStateData>(), s => s.State == ConnectionState.Connected);
                Assert.Empty(h.Records<AccountData>());
            }
        }

        [Fact]
        public void PlaceOrder_LimitBelowMarket_StaysOpen_UnknownSymbol_Fails()
        {
            using (var h = Connected(new NorbefenHarness()))
            {
                var placed = h.Run(r => h.Plugin.PlaceOrder(h.NewOrder("10001", "AAPL", OrderAction.Buy, 10, StandardOrderType.Limit, 180), r));
                Assert.Null(placed.Error);
                OrderData sent = h.Records<OrderData>().Last();
                Assert.Equal((placed.OrderId, OrderState.Working, 180.0), (sent.Id, sent.State, sent.LimitPrice.Value));

                var failed = h.Run(r => h.Plugin.PlaceOrder(h.NewOrder("10001", "ZZZZ", OrderAction.Buy, 10, StandardOrderType.Market), r));
                Assert.Contains("Unknown symbol", failed.Error);
            }
        }
    
        [Fact]
        public void ReplaceOrder_PriceInPlace_QuantityAsCancelAndNewOrder()
        {
            using (var h = Connected(new NorbefenHarness()))
            {
                string id = h.Run(r => h.Plugin.PlaceOrder(h.NewOrder("10001", "AAPL", OrderAction.Buy, 10, StandardOrderType.Limit, 180), r)).OrderId;

                var repriced = h.Run(r => h.Plugin.ReplaceOrder(h.NewOrder("10001", "AAPL", OrderAction.Buy, 10, StandardOrderType.Limit, 185, id), r));
                Assert.Equal(id, repriced.OrderId);
                OrderData sent = h.Records<OrderData>().Last();
                Assert.Equal((id, 185.0, OrderState.Working), (sent.Id, sent.LimitPrice.Value, sent.State));

                var resized = h.Run(r => h.Plugin.ReplaceOrder(h.NewOrder("10001", "AAPL", OrderAction.Buy, 20, StandardOrderType.Limit, 185, id), r));
                Assert.Null(resized.Error);
                var last = h.Records<OrderData>().Skip(h.Records<OrderData>().Count - 2).ToList();
                Assert.NotEqual(id, last[0].Id);
                Assert.Equal((20, OrderState.Working), (last[0].TotalQuantity, last[0].State));
                Assert.Equal((id, OrderState.Canceled), (last[1].Id, last[1].State));
            }
        }

        [Fact]
        public void CancelOrder_OpenOrderCancelled_SecondCancelFails()
        {
            using (var h = Connected(new NorbefenHarness()))
            {
                string id = h.Run(r => h.Plugin.PlaceOrder(h.NewOrder("10002", "MSFT", OrderAction.Buy, 5, StandardOrderType.Limit, 400), r)).OrderId;

                Assert.Equal(id, h.Run(r => h.Plugin.CancelOrder(id, r)).OrderId);
                OrderData sent = h.Records<OrderData>().Last();
                Assert.Equal((id, "10002", OrderState.Canceled), (sent.Id, sent.Account, sent.State));

                Assert.NotNull(h.Run(r => h.Plugin.CancelOrder(id, r)).Error);
            }
        }

        [Fact]
        public void MarketOrders_Fill_AndTheRefreshSendsExecutionsAndPositions()
        {
            using (var h = Connected(new NorbefenHarness()))
            {
                string buy = h.Run(r => h.Plugin.PlaceOrder(h.NewOrder("10001", "AAPL", OrderAction.Buy, 10, StandardOrderType.Market), r)).OrderId;
                h.Run(r => h.Plugin.PlaceOrder(h.NewOrder("10001", "IBM", OrderAction.Sell, 100, StandardOrderType.Market), r));

                ExecutionData fill = h.WaitFor<ExecutionData>(e => e.Order == buy);
                Assert.Equal((10, 190.01, true), (fill.Quantity, fill.Price, fill.Buy));
                Assert.NotNull(h.WaitFor<PositionData>(p => p.Symbol == "AAPL" && p.Quantity == 10));
                Assert.NotNull(h.WaitFor<PositionData>(p => p.Symbol == "IBM" && p.Quantity == 0));
            }
        }

        class Input : IInputSymbol
        {
            public string Symbol { get; set; }
            public IVelleMexSymbol VelleMexSymbol { get { return null; } }
        }

        [Fact]
        public void MapSymbolFrom_KnownSymbolQuoted_UnknownEmpty()
        {
            using (var h = Connected(new NorbefenHarness()))
            {
                Assert.Equal("AAPL", h.Plugin.MapSymbolFrom(new Input { Symbol = "AAPL" }));
                Assert.Equal("", h.Plugin.MapSymbolFrom(new Input { Symbol = "ZZZZ" }));
            }
        }
    }
}
