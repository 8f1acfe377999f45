// Stand-in for the GF.Api accounts, positions and orders that the plug-in's controllers use:
// the client-side APIs and their events. The order engine itself is in Server.cs.
using GF.Api.Contracts;
using GF.Api.Impl;
using GF.Api.Orders;
using GF.Api.Values.Orders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GF.Api.Values.Orders
{
    public enum OrderType
    {
        Market, Limit, Stop, StopLimit, MarketIfTouched, MarketToLimit, MarketOnOpen, MarketOnClose,
        MarketOnPitOpen, MarketOnPitClose, TrailStopLoss, TrailStopLimit
    }

    public enum OrderSide { Buy, Sell }

    public enum OrderStatus { Working, Completed, Cancelled }
}

namespace GF.Api.Accounts
{
    public sealed class Account
    {
        internal readonly string User;
        internal readonly List<Position> PositionList = new List<Position>();

        internal Account(int id, string spec, string user, string currency, double balance)
        {
            ID = id;
            Spec = spec;
            User = user;
            Currency = new CurrencyInfo(currency);
            Balance = balance;
        }

        public int ID { get; }
        public string Spec { get; }
        public CurrencyInfo Currency { get; }
        public double Balance { get; internal set; }
        public IReadOnlyList<Position> Positions { get { lock (Server.Sync) return PositionList.ToArray(); } }

        internal Position PositionIn(IContract contract)
        {
            var position = PositionList.FirstOrDefault(p => p.Contract == contract);
            if (position == null)
                PositionList.Add(position = new Position(this, contract));
            return position;
        }
    }

    public sealed class Position
    {
        internal Position(Account account, IContract contract) { Account = account; Contract = contract; }

        public Account Account { get; }
        public IContract Contract { get; }
        /// <summary>Signed quantity: long above zero, short below.</summary>
        public int Net { get; private set; }
        public double AveragePrice { get; private set; }
        public double RealizedPnL { get; private set; }

        /// <summary>Books a fill of a signed quantity; returns the profit or loss it realized.</summary>
        internal double Apply(int quantity, double price)
        {
            double realized = 0;
            if (Net != 0 && Math.Sign(quantity) != Math.Sign(Net))
            {
                int closed = Math.Min(Math.Abs(quantity), Math.Abs(Net));
                realized = closed * (price - AveragePrice) * Math.Sign(Net) * Contract.ContractSize;
                RealizedPnL += realized;
                if (Math.Abs(quantity) >= Math.Abs(Net))
                    AveragePrice = Math.Abs(quantity) > Math.Abs(Net) ? price : 0;
            }
            else
                AveragePrice = (AveragePrice * Math.Abs(Net) + price * Math.Abs(quantity)) / (Math.Abs(Net) + Math.Abs(quantity));
            Net += quantity;
            return realized;
        }
    }

    public sealed class AccountChangedEventArgs : EventArgs
    {
        internal AccountChangedEventArgs(Account account) { Account = account; }
        public Account Account { get; }
    }

    public sealed class PositionChangedEventArgs : EventArgs
    {
        internal PositionChangedEventArgs(Position position) { Position = position; }
        public Position Position { get; }
    }

    public sealed class AccountsApi
    {
        readonly GFClient m_client;
        internal AccountsApi(GFClient client) { m_client = client; }

        public event GFEventHandler<AccountChangedEventArgs> AccountSummaryChanged;
        public event GFEventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>The logged-in user's accounts.</summary>
        public IReadOnlyList<Account> Get() { return Server.AccountsOf(m_client.User); }

        internal void Raise(Position position)
        {
            PositionChanged?.Invoke(m_client, new PositionChangedEventArgs(position));
            AccountSummaryChanged?.Invoke(m_client, new AccountChangedEventArgs(position.Account));
        }
    }
}

namespace GF.Api.Orders
{
    using GF.Api.Accounts;

    public sealed class Fill
    {
        internal Fill(int id, Order order, int quantity, double price)
        {
            ID = id;
            Order = order;
            Quantity = quantity;
            Price = price;
            Time = DateTime.Now;
        }

        public int ID { get; }
        public Order Order { get; }
        public int Quantity { get; }
        public double Price { get; }
        public DateTime Time { get; }
    }

    public sealed class Order
    {
        internal readonly List<Fill> FillList = new List<Fill>();
        internal bool Triggered;
        internal double TrailOffset;

        internal Order(int id, OrderDraft draft)
        {
            ID = id;
            Account = draft.Account;
            Contract = draft.Contract;
            Side = draft.Side;
            Type = draft.Type;
        }

        public int ID { get; }
        public Account Account { get; }
        public IContract Contract { get; }
        public OrderSide Side { get; }
        public OrderType Type { get; }
        public int Quantity { get; internal set; }
        public int FilledQuantity { get; internal set; }
        public double? LimitPrice { get; internal set; }
        public double? StopPrice { get; internal set; }
        public double AverageFillPrice { get; internal set; }
        public OrderStatus State { get; internal set; }
        public IReadOnlyList<Fill> Fills { get { lock (Server.Sync) return FillList.ToArray(); } }
    }

    /// <summary>A new order's terms; the prices that its type does not use are ignored.</summary>
    public sealed class OrderDraft
    {
        public Account Account { get; set; }
        public IContract Contract { get; set; }
        public OrderSide Side { get; set; }
        public OrderType Type { get; set; }
        public int Quantity { get; set; }
        public double? LimitPrice { get; set; }
        public double? StopPrice { get; set; }
    }

    public sealed class OrderStateChangedEventArgs : EventArgs
    {
        internal OrderStateChangedEventArgs(Order order) { Order = order; }
        public Order Order { get; }
    }

    public sealed class OrderFilledEventArgs : EventArgs
    {
        internal OrderFilledEventArgs(Fill fill) { Fill = fill; }
        public Order Order { get { return Fill.Order; } }
        public Fill Fill { get; }
    }

    public sealed class OrdersApi
    {
        readonly GFClient m_client;
        internal OrdersApi(GFClient client) { m_client = client; }

        public event GFEventHandler<OrderStateChangedEventArgs> OrderStateChanged;
        public event GFEventHandler<OrderFilledEventArgs> OrderFilled;

        /// <summary>The orders of the logged-in user's accounts.</summary>
        public IReadOnlyList<Order> Get() { return Server.OrdersOf(m_client.User); }

        /// <summary>Sends a new order; throws InvalidOperationException when the server refuses it.</summary>
        public Order SendOrder(OrderDraft draft) { return Server.Place(m_client, draft); }

        public void ModifyOrder(int orderId, int quantity, double? limitPrice, double? stopPrice)
        {
            Server.Modify(m_client, orderId, quantity, limitPrice, stopPrice);
        }

        public void CancelOrder(int orderId) { Server.Cancel(m_client, orderId); }

        internal void RaiseStateChanged(Order order) { OrderStateChanged?.Invoke(m_client, new OrderStateChangedEventArgs(order)); }
        internal void RaiseFilled(Fill fill) { OrderFilled?.Invoke(m_client, new OrderFilledEventArgs(fill)); }
    }
}
