/*
 * Stand-in for the fxcore2 broker API (served by no registry): O2GSession is a small in-memory
 * broker that contacts no address. login checks its own user list (login "demo", password "demo")
 * and seeds the session's tables: four offers and two accounts, one hedging ("Y") and one netting.
 * Prices move on a timer; market orders fill at the current price, limit and stop orders wait for
 * it; a fill adds, reduces or closes trades and updates the account; change and cancel act on a
 * waiting order. Requests answer through RequestCompleted / RequestFailed and the order rows carry
 * the RequestID that last touched them. All changes and events happen on the session's worker thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace fxcore2
{
    /// <summary>
    /// This stub has only three states and goes straight from DISCONNECTED to Connected, unlike
    /// fxcore2, whose status code also has intermediate states such as Connecting and Disconnecting
    /// that a session passes through.
    /// </summary>
    public enum O2GSessionStatusCode
    {
        DISCONNECTED,
        Connected,
        SESSION_LOST
    }

    public class SessionStatusEventArgs : EventArgs
    {
        internal SessionStatusEventArgs(O2GSessionStatusCode status) { SessionStatus = status; }
        public O2GSessionStatusCode SessionStatus { get; private set; }
    }

    public class LoginFailedEventArgs : EventArgs
    {
        internal LoginFailedEventArgs(string error) { Error = error; }
        public string Error { get; private set; }
    }

    public class RequestCompleteEventArgs : EventArgs
    {
        internal RequestCompleteEventArgs(string requestId) { RequestID = requestId; }
        public string RequestID { get; private set; }
    }

    public class RequestFailedEventArgs : EventArgs
    {
        internal RequestFailedEventArgs(string requestId, string error) { RequestID = requestId; Error = error; }
        public string RequestID { get; private set; }
        public string Error { get; private set; }
    }

    public class O2GTradingSettingsProvider
    {
        private readonly O2GTableManager tables;
        internal O2GTradingSettingsProvider(O2GTableManager tables) { this.tables = tables; }

        public int getBaseUnitSize(string instrument, O2GAccountRow account)
        {
            tables.lockUpdates();
            try
            {
                var offer = tables.getTable(O2GTableType.Offers).Rows.Cast<O2GOfferRow>().FirstOrDefault(o => o.Instrument == instrument);
                return offer != null ? offer.BaseUnitSize : account.BaseUnitSize;
            }
            finally { tables.unlockUpdates(); }
        }
    }

    public class O2GLoginRules
    {
        private readonly O2GTradingSettingsProvider provider;
        internal O2GLoginRules(O2GTableManager tables) { provider = new O2GTradingSettingsProvider(tables); }
        public O2GTradingSettingsProvider getTradingSettingsProvider() { return provider; }
    }

    public class O2GSession
    {
        private const int TickInterval = 200;
        private static readonly Dictionary<string, string> users = new Dictionary<string, string> { { "demo", "demo" } };

        private readonly O2GTableManager tables = new O2GTableManager();
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Random random = new Random();
        private Timer timer;
        private int lastId = 100;
        private volatile O2GSessionStatusCode status = O2GSessionStatusCode.DISCONNECTED;

        public event EventHandler<SessionStatusEventArgs> SessionStatusChanged = delegate { };
        public event EventHandler<LoginFailedEventArgs> LoginFailed = delegate { };
        public event EventHandler<RequestCompleteEventArgs> RequestCompleted = delegate { };
        public event EventHandler<RequestFailedEventArgs> RequestFailed = delegate { };

        public O2GSession()
        {
            new Thread(() => { foreach (var action in queue.GetConsumingEnumerable()) action(); }) { IsBackground = true, Name = "fxcore2" }.Start();
        }

        public O2GSessionStatusCode getSessionStatus() { return status; }
        public O2GTableManager getTableManager() { return tables; }
        public O2GLoginRules getLoginRules() { return new O2GLoginRules(tables); }

        /// <summary>Answers through LoginFailed or SessionStatusChanged; the url names no address here.</summary>
        public void login(string user, string password, string url, string connection)
        {
            Post(() =>
            {
                string known;
                if (user == null || !users.TryGetValue(user, out known) || known != password)
                {
                    LoginFailed(this, new LoginFailedEventArgs("Invalid user name or password"));
                    SetStatus(O2GSessionStatusCode.DISCONNECTED);
                    return;
                }
                Seed();
                tables.Status = O2GTableManagerStatus.TablesLoaded;
                SetStatus(O2GSessionStatusCode.Connected);
                timer = new Timer(state => Post(Tick), null, TickInterval, TickInterval);
            });
        }

        public void logout()
        {
            if (timer != null) timer.Dispose();
            Post(() =>
            {
                queue.CompleteAdding();
                if (status != O2GSessionStatusCode.DISCONNECTED) SetStatus(O2GSessionStatusCode.DISCONNECTED);
            });
        }

        /// <summary>Order types: OM, LE, SE open at market, limit, stop; CM, L, S close tradeID likewise.</summary>
        public string createOrder(string accountID, string offerID, string buySell, string orderType, int amount, double rate, string timeInForce, string tradeID)
        {
            return Request(id => PlaceOrder(id, accountID, offerID, buySell, orderType, amount, rate, timeInForce, tradeID));
        }

        public string changeOrder(string orderID, double rate, int amount)
        {
            return Request(id =>
            {
                var order = Find<O2GOrderTableRow>(O2GTableType.Orders, orderID);
                var error = order == null ? "Order not found: " + orderID
                          : IsMarket(order.Type) ? "A market order can't be changed"
                          : rate <= 0 ? "A price is needed"
                          : AmountError(Find<O2GOfferRow>(O2GTableType.Offers, order.OfferID), amount);
                if (error != null) { Fail(id, error); return; }
                tables.Change<O2GOrderTableRow>(O2GTableType.Orders, orderID, o =>
                {
                    o.Rate = rate; o.Amount = amount; o.OriginAmount = amount; o.RequestID = id; o.StatusTime = DateTime.UtcNow;
                });
                RequestCompleted(this, new RequestCompleteEventArgs(id));
                TryFill(orderID);
            });
        }

        public string deleteOrder(string orderID)
        {
            return Request(id =>
            {
                if (Find<O2GOrderTableRow>(O2GTableType.Orders, orderID) == null) { Fail(id, "Order not found: " + orderID); return; }
                tables.Change<O2GOrderTableRow>(O2GTableType.Orders, orderID, o => { o.Status = "C"; o.RequestID = id; o.StatusTime = DateTime.UtcNow; });
                tables.Delete(O2GTableType.Orders, orderID);
                RequestCompleted(this, new RequestCompleteEventArgs(id));
            });
        }

        /// <summary>Status "T" lets the offer be traded.</summary>
        public string setSubscriptionStatus(string offerID, string subscriptionStatus)
        {
            return Request(id =>
            {
                if (tables.Change<O2GOfferTableRow>(O2GTableType.Offers, offerID, o => o.SubscriptionStatus = subscriptionStatus) == null)
                    Fail(id, "Unknown offer: " + offerID);
                else
                    RequestCompleted(this, new RequestCompleteEventArgs(id));
            });
        }

        private string Request(Action<string> work)
        {
            var id = NextId();
            Post(() =>
            {
                if (status == O2GSessionStatusCode.Connected) work(id);
                else Fail(id, "Session is not connected");
            });
            return id;
        }

        private void PlaceOrder(string id, string accountID, string offerID, string buySell, string type, int amount, double rate, string tif, string tradeID)
        {
            var offer = Find<O2GOfferRow>(O2GTableType.Offers, offerID);
            var trade = Find<O2GTradeRow>(O2GTableType.Trades, tradeID ?? "");
            var open = type == "OM" || type == "LE" || type == "SE";
            var error = Find<O2GAccountRow>(O2GTableType.Accounts, accountID) == null ? "Unknown account: " + accountID
                      : offer == null ? "Unknown offer: " + offerID
                      : offer.SubscriptionStatus != "T" ? "The instrument is not subscribed: " + offer.Instrument
                      : !open && type != "CM" && type != "L" && type != "S" ? "Unknown order type: " + type
                      : !open && (trade == null || trade.AccountID != accountID || trade.BuySell == buySell) ? "No trade to close: " + tradeID
                      : !IsMarket(type) && rate <= 0 ? "A price is needed"
                      : AmountError(offer, amount);
            if (error != null) { Fail(id, error); return; }

            var orderId = NextId();
            tables.Add(O2GTableType.Orders, new O2GOrderTableRow
            {
                OrderID = orderId, RequestID = id, AccountID = accountID, OfferID = offerID, TradeID = open ? "" : tradeID,
                Type = type, BuySell = buySell, Amount = amount, OriginAmount = amount, Rate = IsMarket(type) ? 0 : rate,
                Status = "W", StatusTime = DateTime.UtcNow, TimeInForce = tif, RequestTXT = ""
            });
            RequestCompleted(this, new RequestCompleteEventArgs(id));
            TryFill(orderId);
        }

        private static string AmountError(O2GOfferRow offer, int amount)
        {
            return amount <= 0 || amount % offer.BaseUnitSize != 0
                   ? string.Format("The amount must be a positive multiple of {0}", offer.BaseUnitSize)
                   : null;
        }

        private static bool IsMarket(string type)
        {
            return type == "OM" || type == "CM";
        }

        private void TryFill(string orderId)
        {
            var order = Find<O2GOrderTableRow>(O2GTableType.Orders, orderId);
            var offer = Find<O2GOfferRow>(O2GTableType.Offers, order.OfferID);
            var buy = order.BuySell == "B";
            var price = buy ? offer.Ask : offer.Bid;
            var limit = order.Type == "LE" || order.Type == "L";
            var reached = IsMarket(order.Type) || (limit == buy ? price <= order.Rate : price >= order.Rate);
            if (reached) Fill(order, offer, price);
        }

        private void Fill(O2GOrderRow order, O2GOfferRow offer, double price)
        {
            var account = Find<O2GAccountRow>(O2GTableType.Accounts, order.AccountID);
            var left = order.Amount;
            var tradeId = order.TradeID;
            double realized = 0;
            var toClose = order.TradeID != ""
                          ? Rows<O2GTradeRow>(O2GTableType.Trades).Where(t => t.TradeID == order.TradeID)
                          : account.MaintenanceType == "Y" ? Enumerable.Empty<O2GTradeRow>()
                          : Rows<O2GTradeRow>(O2GTableType.Trades).Where(t => t.AccountID == account.AccountID && t.OfferID == offer.OfferID && t.BuySell != order.BuySell);
            foreach (var trade in toClose.ToList())
            {
                if (left == 0) break;
                var amount = Math.Min(left, trade.Amount);
                left -= amount;
                tradeId = trade.TradeID;
                realized += Close(trade, offer, amount, price);
            }
            var filled = order.TradeID != "" ? order.Amount - left : order.Amount;
            if (order.TradeID == "" && left > 0)
            {
                tradeId = NextId();
                tables.Add(O2GTableType.Trades, new O2GTradeTableRow
                {
                    TradeID = tradeId, AccountID = account.AccountID, OfferID = offer.OfferID, BuySell = order.BuySell,
                    Amount = left, OpenRate = price, UsedMargin = Margin(offer, left, price)
                });
            }
            tables.Change<O2GOrderTableRow>(O2GTableType.Orders, order.OrderID, o =>
            {
                o.FilledAmount = filled; o.ExecutionRate = price; o.Status = "F"; o.TradeID = tradeId; o.StatusTime = DateTime.UtcNow;
            });
            tables.Delete(O2GTableType.Orders, order.OrderID);
            tables.Change<O2GAccountTableRow>(O2GTableType.Accounts, account.AccountID, a => { a.Balance += realized; a.DayPL += realized; });
            Revalue(account.AccountID);
        }

        /// <summary>The closed-trade row comes before the trade row's deletion or change.</summary>
        private double Close(O2GTradeRow trade, O2GOfferRow offer, int amount, double price)
        {
            var pl = ProfitLoss(trade, offer, amount, price);
            var whole = amount == trade.Amount;
            tables.Add(O2GTableType.ClosedTrades, new O2GClosedTradeTableRow
            {
                TradeID = whole ? trade.TradeID : NextId(), AccountID = trade.AccountID, OfferID = trade.OfferID, BuySell = trade.BuySell,
                Amount = amount, OpenRate = trade.OpenRate, CloseRate = price, GrossPL = pl
            });
            if (whole)
                tables.Delete(O2GTableType.Trades, trade.TradeID);
            else
                tables.Change<O2GTradeTableRow>(O2GTableType.Trades, trade.TradeID, t =>
                {
                    t.Amount -= amount; t.UsedMargin = Margin(offer, t.Amount, t.OpenRate); t.GrossPL = ProfitLoss(t, offer, t.Amount, price);
                });
            return pl;
        }

        private void Tick()
        {
            if (status != O2GSessionStatusCode.Connected) return;
            foreach (var offer in Rows<O2GOfferRow>(O2GTableType.Offers))
            {
                var spread = offer.Ask - offer.Bid;
                var bid = Math.Round(offer.Bid + (random.Next(3) - 1) * offer.PointSize, offer.Digits);
                tables.Change<O2GOfferTableRow>(O2GTableType.Offers, offer.OfferID, o =>
                {
                    o.Bid = bid; o.Ask = Math.Round(bid + spread, o.Digits); o.High = Math.Max(o.High, o.Ask); o.Low = Math.Min(o.Low, bid);
                });
            }
            foreach (var order in Rows<O2GOrderRow>(O2GTableType.Orders))
                TryFill(order.OrderID);
            foreach (var trade in Rows<O2GTradeRow>(O2GTableType.Trades))
            {
                var offer = Find<O2GOfferRow>(O2GTableType.Offers, trade.OfferID);
                tables.Change<O2GTradeTableRow>(O2GTableType.Trades, trade.TradeID, t => t.GrossPL = ProfitLoss(t, offer, t.Amount, trade.BuySell == "B" ? offer.Bid : offer.Ask));
            }
            foreach (var account in Rows<O2GAccountRow>(O2GTableType.Accounts))
                Revalue(account.AccountID);
        }

        private void Revalue(string accountID)
        {
            var trades = Rows<O2GTradeTableRow>(O2GTableType.Trades).Where(t => t.AccountID == accountID).ToList();
            tables.Change<O2GAccountTableRow>(O2GTableType.Accounts, accountID, a =>
            {
                a.GrossPL = Math.Round(trades.Sum(t => t.GrossPL), 2);
                a.UsedMargin = a.UsedMargin3 = Math.Round(trades.Sum(t => t.UsedMargin), 2);
                a.Equity = a.M2MEquity = a.Balance + a.GrossPL;
                a.UsableMargin = a.Equity - a.UsedMargin;
            });
        }

        /// <summary>Value of a price move of 1.0 on one unit, in the account's currency.</summary>
        private static double UnitValue(O2GOfferRow offer)
        {
            return offer.PipCost / offer.BaseUnitSize / offer.PointSize;
        }

        private static double ProfitLoss(O2GTradeRow trade, O2GOfferRow offer, int amount, double price)
        {
            return Math.Round((price - trade.OpenRate) * (trade.BuySell == "B" ? 1 : -1) * amount * UnitValue(offer), 2);
        }

        private static double Margin(O2GOfferRow offer, int amount, double price)
        {
            return Math.Round(0.02 * amount * price * UnitValue(offer), 2);
        }

        private void Seed()
        {
            AddOffer("1", "EUR/USD", 5, 0.0001, 0.1, 1000, 1, "T", 1.10000, 0.00020);
            AddOffer("2", "GBP/USD", 5, 0.0001, 0.1, 1000, 1, "T", 1.27000, 0.00030);
            AddOffer("3", "USD/JPY", 3, 0.01, 0.0667, 1000, 1, "D", 150.000, 0.020);
            AddOffer("4", "SPX500", 1, 1, 1, 1, 2, "T", 5000.0, 0.5);
            AddAccount("1001", "Y");
            AddAccount("1002", "N");
        }

        private void AddOffer(string id, string instrument, int digits, double pointSize, double pipCost, int baseUnit, int type, string subscription, double bid, double spread)
        {
            tables.Add(O2GTableType.Offers, new O2GOfferTableRow
            {
                OfferID = id, Instrument = instrument, Digits = digits, PointSize = pointSize, PipCost = pipCost, BaseUnitSize = baseUnit,
                InstrumentType = type, TradingStatus = "O", SubscriptionStatus = subscription, Bid = bid, Ask = bid + spread, High = bid + spread, Low = bid
            });
        }

        private void AddAccount(string id, string maintenanceType)
        {
            tables.Add(O2GTableType.Accounts, new O2GAccountTableRow
            {
                AccountID = id, AccountName = "0" + id, AccountKind = "32", Balance = 50000, BaseUnitSize = 1000, LeverageProfileID = "1",
                MaintenanceFlag = false, MaintenanceType = maintenanceType, ManagerAccountID = "", MarginCallFlag = "N",
                Equity = 50000, M2MEquity = 50000, UsableMargin = 50000
            });
        }

        private T Find<T>(O2GTableType type, string key) where T : O2GRow
        {
            tables.lockUpdates();
            try { return (T)tables.getTable(type).Find(key); }
            finally { tables.unlockUpdates(); }
        }

        private List<T> Rows<T>(O2GTableType type) where T : O2GRow
        {
            tables.lockUpdates();
            try { return tables.getTable(type).Rows.Cast<T>().ToList(); }
            finally { tables.unlockUpdates(); }
        }

        private void SetStatus(O2GSessionStatusCode code)
        {
            status = code;
            SessionStatusChanged(this, new SessionStatusEventArgs(code));
        }

        private void Fail(string requestId, string error)
        {
            RequestFailed(this, new RequestFailedEventArgs(requestId, error));
        }

        private void Post(Action action)
        {
            try { queue.Add(action); }
            catch (InvalidOperationException) { }
        }

        private string NextId()
        {
            return Interlocked.Increment(ref lastId).ToString();
        }
    }
}
