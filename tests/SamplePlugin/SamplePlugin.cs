/*
 * A minimal IPlugin loaded by the host tests. It answers each call at once, from inside the call,
 * through the IPluginHost it was given in OnHostAttach, so OnHostAttach must run before Connect or
 * any order call. Connect reports Connecting and Connected before it sends a Limit order, the
 * account and a position, then ends all history. This fixed out-of-order stream is what the host
 * tests check the host's reordering against.
 */
using System.Collections.Generic;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;

namespace SamplePlugin
{
    public class SampleSettings : ConnectionSettings
    {
        public string Account { get; set; }
    }

    public class SampleOrder : OrderData
    {
        public SampleOrder(string id, string symbol) : base(id, symbol) { }
    }

    /// <summary>
    /// Connects at once: sends an order and a position before the account history ends, then ends
    /// every history. Places every order (its id is "P-" and the symbol), fails every cancel.
    /// </summary>
    [Plugin(EntitlementBit = "sample")]
    public class SamplePlugin : IPlugin
    {
        private IPluginHost m_host;

        public void OnHostAttach(IPluginHost Host) { m_host = Host; }
        public void OnHostDetach() { m_host = null; }

        public void Connect(ConnectionSettings Settings)
        {
            // The cast requires Settings to be a SampleSettings. The host tests' connection string
            // sets Account to A-1.
            string account = ((SampleSettings)Settings).Account;
            m_host.SendConnectionState(ConnectionState.Connecting);
            m_host.SendConnectionState(ConnectionState.Connected);
            m_host.SendOrder(new SampleOrder("O-1", "MSFT") { Account = account, Type = new OrderType(StandardOrderType.Limit), TotalQuantity = 5 });
            m_host.SendAccount(new AccountData(account));
            m_host.SendPosition(new PositionData("P-1", "MSFT") { Account = account, Quantity = 5 });
            m_host.EndOfAllHistory();
        }

        public void Disconnect() { m_host.SendConnectionState(ConnectionState.Disconnected); }

        public IConnectionSettingsPage CreateConnectionSettingsPage() { return null; }
        public ISymbolLookupPage CreateSymbolLookupPage() { return null; }

        public void UpdateControls(IOrderTicket orderTicket)
        {
            orderTicket.Account.Domain = new[] { "A-1", "A-2" };
            orderTicket.Type.Domain = new[] { new OrderType(StandardOrderType.Market), new OrderType(StandardOrderType.Limit) };
            // Limit price is read-only only when the ticket's type equals Market; a ticket with no
            // valid type yet compares unequal, so it stays editable.
            orderTicket.LimitPrice.IsReadonly = orderTicket.Type.Value.Equals(new OrderType(StandardOrderType.Market));
        }

        public void PlaceOrder(OrderData order, IMethodRequest request)
        {
            // Overwrites the incoming order's id, so symbol IBM gives P-IBM. The order is sent
            // back to the host before the request completes with that id.
            order.Id = "P-" + order.Symbol;
            m_host.SendOrder(order);
            request.Succeeded(order.Id);
        }

        public void ReplaceOrder(OrderData order, IMethodRequest request) { request.Failed("Replace is not supported."); }
        /// <summary>
        /// Every cancel fails, and the message includes the given id, e.g. "Unknown order X.".
        /// </summary>
        public void CancelOrder(string orderId, IMethodRequest request) { request.Failed("Unknown order " + orderId + "."); }

        public OrderTypeDeclaration[] GetSupportedOrderTypes()
        {
            return new[] { new OrderTypeDeclaration(StandardOrderType.Market), new OrderTypeDeclaration(StandardOrderType.Limit) };
        }

        public string MapSymbolFrom(IInputSymbol Symbol) { return Symbol.Symbol; }
    }
}
