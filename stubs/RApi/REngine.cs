// Stand-in for com.omnesys.rapi's REngine: an in-memory broker that contacts no address. It knows one
// login (DemoUser/DemoPassword on DemoSystem) with two accounts and a small contract list, moves
// prices on a timer, fills, modifies and cancels orders with their reports, keeps positions and P&L.
// Every callback is raised on the engine's own thread, one at a time; state lives as long as the engine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static com.omnesys.rapi.Constants;

namespace com.omnesys.rapi
{
    public sealed class REngine : IDisposable
    {
        public const string DemoUser = "demo", DemoPassword = "demo", DemoSystem = "Simulator";
        const int DepthLevels = 5, TickMilliseconds = 200;

        sealed class Contract
        {
            public string Symbol, Exchange, Description;
            public double Tick, PointValue;
            public int Precision, BidTicks, Volume, Flags;
            public double High = double.MinValue, Low = double.MaxValue, Last;
            public HashSet<double> BookBids = new HashSet<double>(), BookAsks = new HashSet<double>();
            public double Price(int ticks) => Math.Round(ticks * Tick, Precision);
            public double Bid => Price(BidTicks);
            public double Ask => Price(BidTicks + 1);
        }

        sealed class Position { public int Qty; public double Avg, Closed; }

        sealed class Account
        {
            public AccountInfo Info;
            public double Commission;
            public Dictionary<Contract, Position> Positions = new Dictionary<Contract, Position>();
        }

        sealed class Order
        {
            public LineInfo Line;
            public Account Account;
            public Contract Contract;
            public bool Triggered;
            public bool Working => Line.Status == LINE_STATUS_ORDER_RECEIVED;
            public bool Buy => Line.BuySellType == BUY_SELL_TYPE_BUY;
        }

        readonly RCallbacks m_callbacks;
        readonly BlockingCollection<Action> m_queue = new BlockingCollection<Action>();
        readonly Random m_random = new Random();
        readonly List<Contract> m_contracts = new List<Contract>
        {
            NewContract("ESZ6", "CME", "E-mini S&P 500 Dec 26", 0.25, 2, 50, 5000),
            NewContract("NQZ6", "CME", "E-mini Nasdaq-100 Dec 26", 0.25, 2, 20, 18000),
            NewContract("CLF7", "NYMEX", "Crude Oil Jan 27", 0.01, 2, 1000, 70),
            NewContract("GCG7", "COMEX", "Gold Feb 27", 0.1, 1, 100, 2000),
            NewContract("ZBH7", "CBOT", "30 Year T-Bond Mar 27", 0.03125, 5, 1000, 120),
        };
        readonly List<Account> m_accounts = new List<Account> { NewAccount("SIM-1001", 100000), NewAccount("SIM-1002", 50000) };
        readonly Dictionary<string, Order> m_orders = new Dictionary<string, Order>();
        Timer m_timer;
        bool m_loggedIn, m_pnl, m_lines, m_fills;
        int m_orderNum;

        public REngine(RCallbacks callbacks)
        {
            m_callbacks = callbacks;
            new Thread(() => { foreach (Action action in m_queue.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
        }

        public void Login(string user, string password, string system) => Post(() =>
        {
            m_loggedIn = user == DemoUser && password == DemoPassword && system == DemoSystem;
            m_callbacks.Alert(new AlertInfo
            {
                AlertType = m_loggedIn ? ALERT_LOGIN_COMPLETE : ALERT_LOGIN_FAILED,
                Message = m_loggedIn ? "login complete" : system != DemoSystem ? "unknown system " + system : "invalid user name or password"
            });
            if (m_loggedIn)
                m_timer = new Timer(_ => Post(Tick), null, TickMilliseconds, TickMilliseconds);
        }, true);

        public void Dispose()
        {
            m_timer?.Dispose();
            m_queue.CompleteAdding();
        }

        public void GetAccounts() => Post(() =>
        {
            var info = new AccountListInfo();
            info.Accounts.AddRange(m_accounts.Select(a => a.Info));
            m_callbacks.AccountList(info);
        });

        /// <summary>Sends every account and open position now, and again whenever they change.</summary>
        public void SubscribePnl() => Post(() =>
        {
            m_pnl = true;
            foreach (Account account in m_accounts)
            {
                foreach (Contract contract in account.Positions.Keys.ToList())
                    SendPnl(account, contract);
                SendPnl(account, null);
            }
        });

        /// <summary>Line updates and order reports from now on, after a replay of the known orders.</summary>
        public void SubscribeOrders() => Post(() =>
        {
            m_lines = true;
            foreach (Order order in m_orders.Values)
                m_callbacks.LineUpdate(order.Line.Copy());
        });

        public void SubscribeFills() => Post(() => m_fills = true);

        public void GetRefData(string exchange, string symbol) => Post(() =>
        {
            Contract c = Find(exchange, symbol);
            m_callbacks.RefData(c == null
                ? new RefDataInfo { Symbol = symbol, Exchange = exchange, RpCode = 7 }
                : new RefDataInfo { Symbol = symbol, Exchange = exchange, Description = c.Description, Currency = "USD", InstrumentType = "Future", SinglePointValue = c.PointValue });
        });

        /// <summary>An unknown contract gets an answer without rows.</summary>
        public void GetPriceIncrInfo(string exchange, string symbol) => Post(() =>
        {
            Contract c = Find(exchange, symbol);
            var info = new PriceIncrInfo { Symbol = symbol, Exchange = exchange };
            if (c != null)
                info.Rows.Add(new PriceIncrRow { PriceIncr = c.Tick, Precision = c.Precision });
            m_callbacks.PriceIncrUpdate(info);
        });

        /// <summary>Adds market data (MD_ flags) for a contract; the current values are sent at once.</summary>
        public void Subscribe(string exchange, string symbol, int flags) => Post(() =>
        {
            Contract c = Find(exchange, symbol);
            if (c == null)
                return;
            c.Flags |= flags;
            Publish(c, flags);
        });

        public void Unsubscribe(string exchange, string symbol, int flags) => Post(() =>
        {
            Contract c = Find(exchange, symbol);
            if (c != null)
                c.Flags &= ~flags;
        });

        /// <summary>Returns the new order's number; its lines and reports follow on the engine's thread.</summary>
        public string SendOrder(OrderParams p)
        {
            string orderNum = Interlocked.Increment(ref m_orderNum).ToString();
            Post(() =>
            {
                Account account = m_accounts.FirstOrDefault(a => a.Info.AccountId == p.Account?.AccountId);
                Contract contract = Find(p.Exchange, p.Symbol);
                var order = new Order
                {
                    Account = account, Contract = contract,
                    Line = new LineInfo
                    {
                        OrderNum = orderNum, Account = account?.Info ?? p.Account, Symbol = p.Symbol, Exchange = p.Exchange,
                        BuySellType = p.BuySellType, OrderType = p.OrderType, OrderDuration = p.Duration,
                        QuantityToFill = p.Qty, Unfilled = p.Qty, PriceToFill = p.Price, TriggerPrice = p.TriggerPrice
                    }
                };
                m_orders[orderNum] = order;
                Line(order, LINE_STATUS_OPEN_PENDING);
                string error = account == null ? "unknown account"
                    : contract == null ? "unknown contract"
                    : CheckOrder(account, p.OrderType, p.Qty, p.Price, p.TriggerPrice);
                if (p.BuySellType != BUY_SELL_TYPE_BUY && p.BuySellType != BUY_SELL_TYPE_SELL)
                    error = "unknown side " + p.BuySellType;
                if (error != null)
                {
                    Report(new OrderRejectReport(), order, p.Context, error);
                    Complete(order, COMPLETION_REASON_REJECT);
                    return;
                }
                Report(new OrderStatusReport(), order, p.Context, "order accepted");
                Line(order, LINE_STATUS_ORDER_RECEIVED);
                TryFill(order);
            });
            return orderNum;
        }

        public void ModifyOrder(ModifyOrderParams p) => Post(() =>
        {
            Order order;
            if (!m_orders.TryGetValue(p.OrderNum ?? "", out order) || !order.Working)
            {
                Report(new OrderNotModifiedReport(), order, p.Context, "order is not working", p.OrderNum, p.Account);
                return;
            }
            int qty = p.QtyFlag ? p.Qty : order.Line.QuantityToFill;
            double price = double.IsNaN(p.Price) ? order.Line.PriceToFill : p.Price;
            double trigger = double.IsNaN(p.TriggerPrice) ? order.Line.TriggerPrice : p.TriggerPrice;
            string error = CheckOrder(order.Account, order.Line.OrderType, qty, price, trigger);
            if (error != null)
            {
                Report(new OrderNotModifiedReport(), order, p.Context, error);
                return;
            }
            Line(order, LINE_STATUS_MODIFY_PENDING);
            order.Line.QuantityToFill = order.Line.Unfilled = qty;
            order.Line.PriceToFill = price;
            order.Line.TriggerPrice = trigger;
            Report(new OrderModifyReport(), order, p.Context, "order modified");
            Line(order, LINE_STATUS_ORDER_RECEIVED);
            TryFill(order);
        });

        public void CancelOrder(AccountInfo account, string orderNum, object context) => Post(() =>
        {
            Order order;
            if (!m_orders.TryGetValue(orderNum ?? "", out order) || !order.Working)
            {
                Report(new OrderNotCancelledReport(), order, context, "order is not working", orderNum, account);
                return;
            }
            Line(order, LINE_STATUS_CANCEL_PENDING);
            Report(new OrderCancelReport(), order, context, "order cancelled");
            Complete(order, COMPLETION_REASON_CANCEL);
        });

        void Post(Action action, bool evenLoggedOut = false)
        {
            try { m_queue.Add(() => { if (m_loggedIn || evenLoggedOut) action(); }); }
            catch (InvalidOperationException) { /* disposed */ }
        }

        Contract Find(string exchange, string symbol) => m_contracts.FirstOrDefault(c => c.Exchange == exchange && c.Symbol == symbol);

        static string CheckOrder(Account account, string type, int qty, double price, double trigger)
        {
            if (qty <= 0 || qty > account.Info.RmsInfo.MaxOrderQty)
                return "quantity must be from 1 to " + account.Info.RmsInfo.MaxOrderQty;
            if (type != ORDER_TYPE_MARKET && type != ORDER_TYPE_LIMIT && type != ORDER_TYPE_STOP_MARKET && type != ORDER_TYPE_STOP_LIMIT)
                return "unknown order type " + type;
            if ((type == ORDER_TYPE_LIMIT || type == ORDER_TYPE_STOP_LIMIT) && !(price > 0))
                return "limit price required";
            if ((type == ORDER_TYPE_STOP_MARKET || type == ORDER_TYPE_STOP_LIMIT) && !(trigger > 0))
                return "trigger price required";
            return null;
        }

        static int Ssboe => (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

        void Line(Order order, string status)
        {
            order.Line.Status = status;
            order.Line.Ssboe = Ssboe;
            if (m_lines)
                m_callbacks.LineUpdate(order.Line.Copy());
        }

        void Complete(Order order, string reason)
        {
            order.Line.CompletionReason = reason;
            order.Line.QuantityToFill = 0;
            Line(order, LINE_STATUS_COMPLETE);
        }

        /// <summary>Reports on an order; one not found is named by orderNum and account.</summary>
        void Report(OrderReport report, Order order, object context, string text, string orderNum = null, AccountInfo account = null)
        {
            LineInfo line = order?.Line;
            report.OrderNum = line?.OrderNum ?? orderNum;
            report.Account = line?.Account ?? account;
            report.Symbol = line?.Symbol;
            report.Exchange = line?.Exchange;
            report.BuySellType = line?.BuySellType;
            report.Context = context;
            report.Text = text;
            report.Ssboe = Ssboe;
            if (report is OrderFillReport ? m_fills : m_lines)
            {
                switch (report)
                {
                    case OrderFillReport r: m_callbacks.FillReport(r); break;
                    case OrderStatusReport r: m_callbacks.StatusReport(r); break;
                    case OrderRejectReport r: m_callbacks.RejectReport(r); break;
                    case OrderModifyReport r: m_callbacks.ModifyReport(r); break;
                    case OrderNotModifiedReport r: m_callbacks.NotModifiedReport(r); break;
                    case OrderCancelReport r: m_callbacks.CancelReport(r); break;
                    case OrderNotCancelledReport r: m_callbacks.NotCancelledReport(r); break;
                }
            }
        }

        /// <summary>
        /// Fills a working order in full when the market reaches it: market orders at once, limits
        /// at the touch, stops once the opposite side crosses the trigger.
        /// </summary>
        void TryFill(Order order)
        {
            LineInfo line = order.Line;
            Contract c = order.Contract;
            double touch = order.Buy ? c.Ask : c.Bid;
            if (line.OrderType == ORDER_TYPE_STOP_MARKET || line.OrderType == ORDER_TYPE_STOP_LIMIT)
                order.Triggered |= order.Buy ? touch >= line.TriggerPrice : touch <= line.TriggerPrice;
            bool fill = line.OrderType == ORDER_TYPE_MARKET
                || (line.OrderType == ORDER_TYPE_STOP_MARKET && order.Triggered)
                || ((line.OrderType == ORDER_TYPE_LIMIT || order.Triggered && line.OrderType == ORDER_TYPE_STOP_LIMIT)
                    && (order.Buy ? touch <= line.PriceToFill : touch >= line.PriceToFill));
            if (!fill)
                return;

            // Every fill here is one report for the whole unfilled quantity at the current touch
            // price, so a partial status is never sent. With a live connection the exchange
            // decides fills, and an order can be filled in several parts.
            int qty = line.Unfilled;
            line.Filled += qty;
            line.Unfilled = 0;
            line.AvgFillPrice = touch;
            Report(new OrderFillReport { FillSize = qty, FillPrice = touch }, order, null, "fill");
            Complete(order, COMPLETION_REASON_FILL);

            Account account = order.Account;
            account.Commission += qty * account.Info.RmsInfo.CommissionFillRate;
            Position pos;
            if (!account.Positions.TryGetValue(c, out pos))
                account.Positions[c] = pos = new Position();
            int signed = order.Buy ? qty : -qty;
            if (pos.Qty != 0 && Math.Sign(pos.Qty) != Math.Sign(signed))
            {
                int closed = Math.Min(Math.Abs(pos.Qty), qty);
                pos.Closed += (touch - pos.Avg) * Math.Sign(pos.Qty) * closed * c.PointValue;
                pos.Qty += Math.Sign(signed) * closed;
                signed -= Math.Sign(signed) * closed;
            }
            if (signed != 0)
                pos.Avg = pos.Qty == 0 ? touch : (pos.Avg * pos.Qty + touch * signed) / (pos.Qty + signed);
            pos.Qty += signed;
            SendPnl(account, c);
            SendPnl(account, null);
        }

        double OpenPnl(Position pos, Contract c) => pos.Qty == 0 ? 0 : ((pos.Qty > 0 ? c.Bid : c.Ask) - pos.Avg) * pos.Qty * c.PointValue;

        /// <summary>One position of the account, or with no contract the account's totals.</summary>
        void SendPnl(Account account, Contract contract)
        {
            if (!m_pnl)
                return;
            var info = new PnlInfo { Account = account.Info };
            if (contract != null)
            {
                Position pos = account.Positions[contract];
                info.Symbol = contract.Symbol;
                info.Exchange = contract.Exchange;
                info.Position = pos.Qty;
                info.AvgOpenFillPrice = pos.Avg;
                info.OpenPnl = OpenPnl(pos, contract);
                info.ClosedPnl = pos.Closed;
            }
            else
            {
                info.OpenPnl = account.Positions.Sum(p => OpenPnl(p.Value, p.Key));
                info.ClosedPnl = account.Positions.Values.Sum(p => p.Closed);
            }
            // The balance is worked out inside this engine from the account's starting cash, plus
            // closed P&L, minus the commission counted here. A live connection receives these
            // figures from the server instead.
            info.AccountBalance = account.Info.RmsInfo.CashOnHand + account.Positions.Values.Sum(p => p.Closed) - account.Commission;
            m_callbacks.PnlUpdate(info);
        }

        /// <summary>Moves each contract in use by up to a tick, then sends its data, fills and P&L.</summary>
        void Tick()
        {
            foreach (Contract c in m_contracts)
            {
                List<Order> working = m_orders.Values.Where(o => o.Contract == c && o.Working).ToList();
                List<Account> holders = m_accounts.Where(a => a.Positions.TryGetValue(c, out Position p) && p.Qty != 0).ToList();
                if (c.Flags == 0 && working.Count == 0 && holders.Count == 0)
                    continue;
                // Prices take a random walk of at most one tick per 200 ms timer tick, and the bid
                // never drops below one tick. Only contracts that have market data flags, working
                // orders or open positions move. A live R|API session passes on prices from the
                // exchange instead.
                c.BidTicks = Math.Max(1, c.BidTicks + m_random.Next(-1, 2));
                c.Last = m_random.Next(2) == 0 ? c.Bid : c.Ask;
                c.Volume += m_random.Next(1, 10);
                Publish(c, c.Flags);
                working.ForEach(TryFill);
                foreach (Account account in holders)
                {
                    SendPnl(account, c);
                    SendPnl(account, null);
                }
            }
        }

        void Publish(Contract c, int flags)
        {
            c.High = Math.Max(c.High, c.Last);
            c.Low = Math.Min(c.Low, c.Last);
            if ((flags & MD_BEST) != 0)
            {
                // Quote and print sizes are random numbers on every publish, not sizes taken from
                // any real book or trade.
                m_callbacks.BestBidQuote(new BidInfo { Symbol = c.Symbol, Exchange = c.Exchange, Price = c.Bid, Size = m_random.Next(1, 50) });
                m_callbacks.BestAskQuote(new AskInfo { Symbol = c.Symbol, Exchange = c.Exchange, Price = c.Ask, Size = m_random.Next(1, 50) });
            }
            if ((flags & MD_PRINTS) != 0)
            {
                m_callbacks.TradePrint(new TradeInfo { Symbol = c.Symbol, Exchange = c.Exchange, Price = c.Last, Size = m_random.Next(1, 10) });
                m_callbacks.TradeVolume(new TradeVolumeInfo { Symbol = c.Symbol, Exchange = c.Exchange, TotalVolume = c.Volume });
                m_callbacks.HighPrice(new HighPriceInfo { Symbol = c.Symbol, Exchange = c.Exchange, Price = c.High });
                m_callbacks.LowPrice(new LowPriceInfo { Symbol = c.Symbol, Exchange = c.Exchange, Price = c.Low });
            }
            if ((flags & MD_QUOTES) != 0)
            {
                // Levels that left the book are sent once more with size 0.
                var bids = Enumerable.Range(0, DepthLevels).Select(i => c.Price(c.BidTicks - i)).ToList();
                var asks = Enumerable.Range(1, DepthLevels).Select(i => c.Price(c.BidTicks + i)).ToList();
                foreach (double price in c.BookBids.Except(bids))
                    m_callbacks.BidQuote(new BidInfo { Symbol = c.Symbol, Exchange = c.Exchange, Price = price });
                foreach (double price in c.BookAsks.Except(asks))
                    m_callbacks.AskQuote(new AskInfo { Symbol = c.Symbol, Exchange = c.Exchange, Price = price });
                foreach (double price in bids)
                    m_callbacks.BidQuote(new BidInfo { Symbol = c.Symbol, Exchange = c.Exchange, Price = price, Size = m_random.Next(1, 100) });
                foreach (double price in asks)
                    m_callbacks.AskQuote(new AskInfo { Symbol = c.Symbol, Exchange = c.Exchange, Price = price, Size = m_random.Next(1, 100) });
                c.BookBids = new HashSet<double>(bids);
                c.BookAsks = new HashSet<double>(asks);
            }
        }

        static Contract NewContract(string symbol, string exchange, string description, double tick, int precision, double pointValue, double price)
        {
            var c = new Contract { Symbol = symbol, Exchange = exchange, Description = description, Tick = tick, Precision = precision, PointValue = pointValue };
            c.BidTicks = (int)Math.Round(price / tick);
            c.Last = c.Bid;
            return c;
        }

        static Account NewAccount(string id, double cash) => new Account
        {
            Info = new AccountInfo
            {
                AccountId = id, FcmId = "SIMFCM", IbId = "SIMIB",
                RmsInfo = new RmsInfo
                {
                    Status = "active", Algorithm = "max loss", CashOnHand = cash, MinMarginBalance = cash / 10,
                    CommissionFillRate = 2.5, MinAccountBalance = cash / 20, LossLimit = cash / 5,
                    BuyLimit = 50, SellLimit = 50, MaxOrderQty = 100
                }
            }
        };
    }
}
