// Stand-in for the broker's server behind GF.Api, held in the process (it contacts no address):
// its user list, accounts, contract catalogue, a market that moves on a timer, and the order
// engine that fills, replaces and cancels. Changes reach each logged-in client's API thread.
using GF.Api.Accounts;
using GF.Api.Connection;
using GF.Api.Contracts;
using GF.Api.Orders;
using GF.Api.Values.Contracts;
using GF.Api.Values.Orders;
using GF.Api.Values.Users;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GF.Api.Impl
{
    internal static class Server
    {
        internal static readonly object Sync = new object();
        internal const int TickMilliseconds = 100;

        sealed class User
        {
            public string Name, Password;
            public DateTime PasswordExpires;
        }

        static readonly User[] s_users =
        {
            new User { Name = "demo", Password = "demo", PasswordExpires = DateTime.MaxValue },
            new User { Name = "olduser", Password = "olduser", PasswordExpires = new DateTime(2020, 1, 1) }
        };

        internal static readonly IContract[] Catalogue =
        {
            new Contract(1, "ESZ6", "E-mini S&P 500 Dec 2026", ContractKind.Future, "CME", "USD", 50, 0.25, 2, 6000),
            new Contract(2, "NQZ6", "E-mini Nasdaq-100 Dec 2026", ContractKind.Future, "CME", "USD", 20, 0.25, 2, 21000),
            new Contract(3, "CLF7", "Crude Oil Jan 2027", ContractKind.Future, "NYMEX", "USD", 1000, 0.01, 2, 70),
            new Contract(4, "6EZ6", "Euro FX Dec 2026", ContractKind.Future, "CME", "USD", 125000, 0.00005, 5, 1.08),
            new Contract(5, "ESZ6 C6100", "E-mini S&P 500 Dec 2026 Call 6100", ContractKind.Option, "CME", "USD", 50, 0.05, 2, 40)
        };

        static readonly List<Account> s_accounts = new List<Account> { new Account(1, "DEMO-1", "demo", "USD", 100000) };
        static readonly List<Order> s_orders = new List<Order>();
        static readonly List<GFClient> s_sessions = new List<GFClient>();
        static readonly Random s_random = new Random();
        static Timer s_timer;
        static int s_lastOrder, s_lastFill;

        static Server()
        {
            // A position carried over from an earlier session.
            s_accounts[0].PositionIn(Catalogue[0]).Apply(2, 6000);
        }

        internal static FailReason? Login(GFClient client, ConnectionContext context)
        {
            lock (Sync)
            {
                var user = s_users.FirstOrDefault(u => u.Name == context.UserName);
                if (user == null || user.Password != context.Password)
                    return FailReason.InvalidUserOrPassword;
                if (user.PasswordExpires < DateTime.Now)
                    return FailReason.PasswordExpired;
                var other = s_sessions.FirstOrDefault(s => s.User == user.Name);
                if (other != null && !context.ForceLogin)
                    return FailReason.AlreadyLoggedIn;
                other?.Connection.Aggregate.Drop(DisconnectionReason.LoggedInElsewhere, "The user logged in from another place");

                client.User = user.Name;
                s_sessions.Add(client);
                if (s_timer == null)
                    s_timer = new Timer(OnTimer, null, TickMilliseconds, TickMilliseconds);

                // The client learns the contracts its accounts hold or trade.
                foreach (var account in AccountsOf(user.Name))
                    foreach (var contract in account.PositionList.Select(p => p.Contract).Concat(OrdersOf(user.Name).Select(o => o.Contract)))
                        client.Contracts.Load(contract);
                return null;
            }
        }

        internal static void Logout(GFClient client)
        {
            lock (Sync)
            {
                client.User = null;
                s_sessions.Remove(client);
                if (s_sessions.Count == 0 && s_timer != null)
                {
                    s_timer.Dispose();
                    s_timer = null;
                }
            }
        }

        internal static IReadOnlyList<Account> AccountsOf(string user)
        {
            lock (Sync)
                return s_accounts.Where(a => a.User == user).ToArray();
        }

        internal static IReadOnlyList<Order> OrdersOf(string user)
        {
            lock (Sync)
                return s_orders.Where(o => o.Account.User == user).ToArray();
        }

        /// <summary>Runs the action on the API thread of each client logged in as the user.</summary>
        static void Notify(string user, Action<GFClient> action)
        {
            foreach (var session in s_sessions.Where(s => user == null || s.User == user))
                session.Threading.BeginInvoke(() => action(session));
        }

        static void OnTimer(object state)
        {
            lock (Sync)
            {
                foreach (Contract contract in Catalogue)
                    contract.Move(s_random);
                foreach (var order in s_orders.Where(o => o.State == OrderStatus.Working).ToArray())
                    Execute(order);
                Notify(null, session => session.Subscriptions.OnMarketMoved(Catalogue));
            }
        }

        internal static Order Place(GFClient client, OrderDraft draft)
        {
            lock (Sync)
            {
                if (client.User == null)
                    throw new InvalidOperationException("Not connected");
                if (draft.Account == null || draft.Account.User != client.User)
                    throw new InvalidOperationException("Unknown account");
                if (!Catalogue.Contains(draft.Contract))
                    throw new InvalidOperationException("Unknown contract");

                var order = new Order(s_lastOrder + 1, draft);
                SetTerms(order, draft.Quantity, draft.LimitPrice, draft.StopPrice);
                s_lastOrder++;
                s_orders.Add(order);
                Notify(client.User, session => session.Orders.RaiseStateChanged(order));
                Execute(order);
                return order;
            }
        }

        internal static void Modify(GFClient client, int orderId, int quantity, double? limitPrice, double? stopPrice)
        {
            lock (Sync)
            {
                var order = WorkingOrder(client, orderId);
                SetTerms(order, quantity, limitPrice, stopPrice);
                Notify(client.User, session => session.Orders.RaiseStateChanged(order));
                Execute(order);
            }
        }

        internal static void Cancel(GFClient client, int orderId)
        {
            lock (Sync)
            {
                var order = WorkingOrder(client, orderId);
                order.State = OrderStatus.Cancelled;
                Notify(client.User, session => session.Orders.RaiseStateChanged(order));
            }
        }

        static Order WorkingOrder(GFClient client, int orderId)
        {
            var order = s_orders.FirstOrDefault(o => o.ID == orderId && o.Account.User == client.User);
            if (order == null)
                throw new InvalidOperationException("Unknown order");
            if (order.State != OrderStatus.Working)
                throw new InvalidOperationException("The order is not working");
            return order;
        }

        static void SetTerms(Order order, int quantity, double? limitPrice, double? stopPrice)
        {
            // MarketToLimit, MarketOnOpen, MarketOnClose and the pit variants take neither price
            // here, so they are marked triggered and fill at once like Market orders. Real orders
            // of those types wait for the open or close.
            var type = order.Type;
            bool usesLimit = type == OrderType.Limit || type == OrderType.StopLimit || type == OrderType.TrailStopLimit;
            bool usesStop = type == OrderType.Stop || type == OrderType.StopLimit || type == OrderType.MarketIfTouched
                || type == OrderType.TrailStopLoss || type == OrderType.TrailStopLimit;
            if (quantity <= 0)
                throw new InvalidOperationException("The quantity must be positive");
            if (usesLimit && limitPrice == null)
                throw new InvalidOperationException("The order type needs a limit price");
            if (usesStop && stopPrice == null)
                throw new InvalidOperationException("The order type needs a stop price");

            order.Quantity = quantity;
            order.LimitPrice = usesLimit ? limitPrice : null;
            order.StopPrice = usesStop ? stopPrice : null;
            order.Triggered |= !usesStop;
            if (type == OrderType.TrailStopLoss || type == OrderType.TrailStopLimit)
                order.TrailOffset = Math.Abs(stopPrice.Value - MarketPrice(order));
        }

        static double MarketPrice(Order order)
        {
            var price = ((Contract)order.Contract).Price;
            return order.Side == OrderSide.Buy ? price.AskPrice : price.BidPrice;
        }

        /// <summary>Fills a working order whose terms the market meets.</summary>
        static void Execute(Order order)
        {
            bool buy = order.Side == OrderSide.Buy;
            double market = MarketPrice(order);
            if (order.TrailOffset > 0)
                order.StopPrice = buy ? Math.Min(order.StopPrice.Value, market + order.TrailOffset)
                                      : Math.Max(order.StopPrice.Value, market - order.TrailOffset);
            if (!order.Triggered)
            {
                // A stop triggers when the market reaches it from below for a buy; touched orders the other way.
                bool touched = order.Type == OrderType.MarketIfTouched;
                order.Triggered = buy == touched ? market <= order.StopPrice : market >= order.StopPrice;
                if (!order.Triggered)
                    return;
            }
            if (order.LimitPrice != null && (buy ? market > order.LimitPrice : market < order.LimitPrice))
                return;

            // The whole remaining quantity fills in one piece at the current ask for a buy or bid
            // for a sell, whatever size the ladder shows. A real market can fill an order in parts
            // at several prices.
            var fill = new Fill(++s_lastFill, order, order.Quantity - order.FilledQuantity, market);
            order.FillList.Add(fill);
            order.FilledQuantity = order.Quantity;
            order.AverageFillPrice = market;
            order.State = OrderStatus.Completed;
            var position = order.Account.PositionIn(order.Contract);
            order.Account.Balance += position.Apply(buy ? fill.Quantity : -fill.Quantity, market);
            Notify(order.Account.User, session =>
            {
                session.Orders.RaiseFilled(fill);
                session.Orders.RaiseStateChanged(order);
                session.Accounts.Raise(position);
            });
        }
    }
}
