// Stand-in for the GF.Api price and depth subscriptions: a subscribed contract's PriceTick and
// DomChanged are raised on the API thread each time the stand-in's market timer moves it.
using GF.Api.Contracts;
using GF.Api.Impl;
using System;
using System.Collections.Generic;

namespace GF.Api.Subscriptions
{
    public sealed class SubscriptionsApi
    {
        internal SubscriptionsApi(GFClient client)
        {
            Price = new Price.PriceSubscriptionsApi(client);
            Dom = new Doms.DomSubscriptionsApi(client);
        }

        public Price.PriceSubscriptionsApi Price { get; }
        public Doms.DomSubscriptionsApi Dom { get; }

        /// <summary>Called on the API thread after the market moved these contracts.</summary>
        internal void OnMarketMoved(IEnumerable<IContract> contracts)
        {
            foreach (var contract in contracts)
            {
                Price.OnMoved(contract);
                Dom.OnMoved(contract);
            }
        }
    }

    /// <summary>The contracts one kind of subscription covers, counted per subscription.</summary>
    public abstract class SubscriptionSet
    {
        readonly Dictionary<int, int> m_counts = new Dictionary<int, int>();
        readonly GFClient m_client;

        internal SubscriptionSet(GFClient client) { m_client = client; }

        internal Subscription Add(ContractID id)
        {
            if (!m_client.Connection.Aggregate.IsConnected)
                throw new InvalidOperationException("Not connected");
            lock (m_counts)
            {
                int count;
                m_counts.TryGetValue(id.Value, out count);
                m_counts[id.Value] = count + 1;
            }
            return new Subscription(this, id);
        }

        internal void Remove(ContractID id)
        {
            lock (m_counts)
            {
                int count;
                if (m_counts.TryGetValue(id.Value, out count) && --count > 0)
                    m_counts[id.Value] = count;
                else
                    m_counts.Remove(id.Value);
            }
        }

        internal bool Covers(IContract contract)
        {
            lock (m_counts)
                return m_counts.ContainsKey(contract.ID.Value);
        }
    }

    internal sealed class Subscription : Price.IPriceSubscription, Doms.IDomSubscription
    {
        readonly SubscriptionSet m_set;
        bool m_active = true;

        internal Subscription(SubscriptionSet set, ContractID id) { m_set = set; ContractID = id; }

        public ContractID ContractID { get; }

        public void Unsubscribe()
        {
            if (m_active)
                m_set.Remove(ContractID);
            m_active = false;
        }
    }
}

namespace GF.Api.Subscriptions.Price
{
    public interface IPriceSubscription
    {
        ContractID ContractID { get; }
        void Unsubscribe();
    }

    public sealed class PriceSubscriptionsApi : SubscriptionSet
    {
        readonly GFClient m_client;
        internal PriceSubscriptionsApi(GFClient client) : base(client) { m_client = client; }

        public event GFEventHandler<PriceChangedEventArgs> PriceTick;

        public IPriceSubscription Subscribe(ContractID id) { return Add(id); }

        internal void OnMoved(IContract contract)
        {
            if (Covers(contract))
                PriceTick?.Invoke(m_client, new PriceChangedEventArgs(contract, ((Contract)contract).Price));
        }
    }
}

namespace GF.Api.Subscriptions.Doms
{
    public interface IDomSubscription
    {
        ContractID ContractID { get; }
        void Unsubscribe();
    }

    public sealed class DomChangedEventArgs : EventArgs
    {
        internal DomChangedEventArgs(IContract contract) { Contract = contract; }
        public IContract Contract { get; }
    }

    public sealed class DomSubscriptionsApi : SubscriptionSet
    {
        readonly GFClient m_client;
        internal DomSubscriptionsApi(GFClient client) : base(client) { m_client = client; }

        public event GFEventHandler<DomChangedEventArgs> DomChanged;

        public IDomSubscription Subscribe(ContractID id) { return Add(id); }

        internal void OnMoved(IContract contract)
        {
            if (Covers(contract))
                DomChanged?.Invoke(m_client, new DomChangedEventArgs(contract));
        }
    }
}
