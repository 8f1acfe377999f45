// Stand-in for the GF.Api contracts: the contract record with its live price and depth ladder
// (moved on the stand-in's timer, Server.cs), the client's loaded contracts (Contracts.Get) and
// the asynchronous lookup by criteria over the stand-in's catalogue (SymbolLookupReceived).
using GF.Api.Contracts.Lookup.Request;
using GF.Api.Impl;
using GF.Api.Values.Contracts;
using GF.Api.Values.Contracts.Lookup;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GF.Api.Values.Contracts
{
    public enum ContractKind { Future, Option, FutureCompound, Forex, Equity, Index }
}

namespace GF.Api.Values.Contracts.Lookup
{
    public enum TextSearchMode { Equal, StartsWith, Contains }
}

namespace GF.Api.Contracts
{
    public struct ContractID
    {
        internal ContractID(int value) { Value = value; }
        public int Value { get; }
    }

    public sealed class ExchangeInfo
    {
        internal ExchangeInfo(string name) { Name = name; }
        public string Name { get; }
    }

    public sealed class CurrencyInfo
    {
        internal CurrencyInfo(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>A snapshot of a contract's prices.</summary>
    public sealed class Price
    {
        public double LastPrice { get; internal set; }
        public int LastVol { get; internal set; }
        public double AskPrice { get; internal set; }
        public int AskVol { get; internal set; }
        public double BidPrice { get; internal set; }
        public int BidVol { get; internal set; }
        public double HighPrice { get; internal set; }
        public double LowPrice { get; internal set; }
    }

    /// <summary>A snapshot of a contract's depth ladder, best level first.</summary>
    public sealed class Dom
    {
        public IReadOnlyList<double> AskLevels { get; internal set; }
        public IReadOnlyList<int> AskSizes { get; internal set; }
        public IReadOnlyList<double> BidLevels { get; internal set; }
        public IReadOnlyList<int> BidSizes { get; internal set; }
    }

    public interface IContract
    {
        ContractID ID { get; }
        string Symbol { get; }
        string Description { get; }
        ContractKind Kind { get; }
        ExchangeInfo Exchange { get; }
        CurrencyInfo Currency { get; }
        double ContractSize { get; }
        double TickSize { get; }
        int PriceFormat { get; }
        Dom DOM { get; }
    }

    internal sealed class Contract : IContract
    {
        const int Levels = 5;
        long m_bidTicks;

        internal Contract(int id, string symbol, string description, ContractKind kind, string exchange, string currency,
            double contractSize, double tickSize, int priceFormat, double price)
        {
            ID = new ContractID(id);
            Symbol = symbol;
            Description = description;
            Kind = kind;
            Exchange = new ExchangeInfo(exchange);
            Currency = new CurrencyInfo(currency);
            ContractSize = contractSize;
            TickSize = tickSize;
            PriceFormat = priceFormat;
            m_bidTicks = (long)Math.Round(price / tickSize);
            Price = new Price { HighPrice = double.MinValue, LowPrice = double.MaxValue };
            Move(new Random(id));
        }

        public ContractID ID { get; }
        public string Symbol { get; }
        public string Description { get; }
        public ContractKind Kind { get; }
        public ExchangeInfo Exchange { get; }
        public CurrencyInfo Currency { get; }
        public double ContractSize { get; }
        public double TickSize { get; }
        public int PriceFormat { get; }
        public Dom DOM { get; private set; }
        internal Price Price { get; private set; }

        double At(long ticks) { return Math.Round(ticks * TickSize, 8); }

        /// <summary>One step of the market: the bid moves by at most a tick and a trade prints.</summary>
        internal void Move(Random random)
        {
            // The prices are made up here rather than taken from an exchange feed as in the real
            // API. Each step moves the bid by -1, 0 or +1 tick, never below one tick. It then
            // builds five levels a tick apart on each side, with random sizes from 1 to 99. For
            // example, ESZ6 starts at 6000 / 0.25 = 24000 ticks, so its bids are 6000, 5999.75 and
            // so on down, and its asks are 6000.25 up to 6001.25.
            m_bidTicks = Math.Max(1, m_bidTicks + random.Next(-1, 2));
            var dom = new Dom
            {
                AskLevels = Enumerable.Range(0, Levels).Select(i => At(m_bidTicks + 1 + i)).ToArray(),
                AskSizes = Enumerable.Range(0, Levels).Select(i => random.Next(1, 100)).ToArray(),
                BidLevels = Enumerable.Range(0, Levels).Select(i => At(m_bidTicks - i)).ToArray(),
                BidSizes = Enumerable.Range(0, Levels).Select(i => random.Next(1, 100)).ToArray()
            };
            double last = random.Next(2) == 0 ? dom.BidLevels[0] : dom.AskLevels[0];
            Price = new Price
            {
                LastPrice = last,
                LastVol = random.Next(1, 10),
                AskPrice = dom.AskLevels[0],
                AskVol = dom.AskSizes[0],
                BidPrice = dom.BidLevels[0],
                BidVol = dom.BidSizes[0],
                HighPrice = Math.Max(Price.HighPrice, last),
                LowPrice = Math.Min(Price.LowPrice, last)
            };
            DOM = dom;
        }
    }

    public sealed class PriceChangedEventArgs : EventArgs
    {
        internal PriceChangedEventArgs(IContract contract, Price price) { Contract = contract; Price = price; }
        public IContract Contract { get; }
        public Price Price { get; }
    }

    public sealed class ContractsApi
    {
        readonly ConcurrentDictionary<string, IContract> m_loaded = new ConcurrentDictionary<string, IContract>();

        internal ContractsApi(GFClient client) { Lookup = new Lookup.LookupApi(client); }

        public Lookup.LookupApi Lookup { get; }

        /// <summary>A contract the client has loaded (by login or by a lookup), else null.</summary>
        public IContract Get(string symbol)
        {
            IContract contract;
            return symbol != null && m_loaded.TryGetValue(symbol, out contract) ? contract : null;
        }

        internal void Load(IContract contract) { m_loaded[contract.Symbol] = contract; }
    }
}

namespace GF.Api.Contracts.Lookup
{
    public struct SymbolLookupRequestID
    {
        internal SymbolLookupRequestID(int value) { Value = value; }
        public int Value { get; }
    }

    public sealed class SymbolLookupEventArgs : EventArgs
    {
        internal SymbolLookupEventArgs(SymbolLookupRequestID id, IReadOnlyList<IContract> contracts) { RequestID = id; Contracts = contracts; }
        public SymbolLookupRequestID RequestID { get; }
        public IReadOnlyList<IContract> Contracts { get; }
    }

    public sealed class LookupApi
    {
        static int s_lastRequest;
        readonly GFClient m_client;

        internal LookupApi(GFClient client) { m_client = client; }

        public event GFEventHandler<SymbolLookupEventArgs> SymbolLookupReceived;

        /// <summary>Starts a search of the catalogue; the result comes as SymbolLookupReceived.</summary>
        public SymbolLookupRequestID ByCriteria(SymbolLookupRequest request)
        {
            if (!m_client.Connection.Aggregate.IsConnected)
                throw new InvalidOperationException("Not connected");

            var id = new SymbolLookupRequestID(Interlocked.Increment(ref s_lastRequest));
            // The lookup searches only the five contracts of the in-process catalogue, not the
            // broker's symbol database that the real API queries.
            var found = Server.Catalogue.Where(c => request.Symbol.Matches(c.Symbol)).Take(request.ResultCount).ToArray();
            m_client.Threading.BeginInvoke(() =>
            {
                foreach (var contract in found)
                    m_client.Contracts.Load(contract);
                SymbolLookupReceived?.Invoke(m_client, new SymbolLookupEventArgs(id, found));
            });
            return id;
        }
    }
}

namespace GF.Api.Contracts.Lookup.Request
{
    public sealed class TextCriterion
    {
        internal TextCriterion(string text, TextSearchMode mode) { Text = text; Mode = mode; }
        public string Text { get; }
        public TextSearchMode Mode { get; }

        internal bool Matches(string value)
        {
            var comparison = StringComparison.OrdinalIgnoreCase;
            switch (Mode)
            {
                case TextSearchMode.Equal: return string.Equals(value, Text, comparison);
                case TextSearchMode.StartsWith: return value.StartsWith(Text, comparison);
                default: return value.IndexOf(Text, comparison) >= 0;
            }
        }
    }

    public sealed class SymbolLookupRequest
    {
        internal SymbolLookupRequest() { }
        public TextCriterion Symbol { get; internal set; }
        public int ResultCount { get; internal set; }
    }

    public sealed class SymbolLookupRequestBuilder
    {
        readonly SymbolLookupRequest m_request = new SymbolLookupRequest { ResultCount = int.MaxValue };

        public SymbolLookupRequestBuilder WithResultCount(int value) { m_request.ResultCount = value; return this; }
        public SymbolLookupRequestBuilder WithSymbol(string text, TextSearchMode mode) { m_request.Symbol = new TextCriterion(text, mode); return this; }
        public SymbolLookupRequest Build() { return m_request; }
    }
}
