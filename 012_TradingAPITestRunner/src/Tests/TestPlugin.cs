using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;

namespace TradingAPITestRunner.Tests
{
    [Plugin(AreOrderIDsPermanent = false)]
    public class TestPlugin : IPlugin
    {
        public TestPlugin()
        {
            SupportedOrderTypes = new List< OrderTypeDeclaration >
            {
                new OrderTypeDeclaration(StandardOrderType.Market),
                new OrderTypeDeclaration(StandardOrderType.Limit),
                new OrderTypeDeclaration(StandardOrderType.Stop),
                new OrderTypeDeclaration(StandardOrderType.StopLimit)
            };
            DefaultAccounts = AccountList.Select(ac => new AccountData(ac)).ToList();
            ConnectHandler = DefaultConnectHandler;
        }

        public IPluginHost PluginHost { get; set; }
        public ConnectionSettings ConnectionSettings { get; set; }
        public Exception Error { get; set; }

        /// <summary>
        /// called when PumpMessages is fired by the host
        /// </summary>
        public Action< TestPlugin > PumpMessagesHandler { get; set; }
        /// <summary>
        /// called when SymbolSubscribed/SymbolUnsubscribed is fired by the host.
        /// Second argument is the symbol, third argument indicates if this is a subscribe request or unsubscribe
        /// </summary>
        public Action< TestPlugin, string, bool > SymbolSubscribedHandler { get; set; }
        /// <summary>
        /// called when SymbolQuoteSubscribed/SymbolQuoteUnsubscribed is fired by the host.
        /// Second argument is the symbol, third argument indicates if this is a subscribe request or unsubscribe
        /// </summary>
        public Action< TestPlugin, string, bool > SymbolQuoteSubscribedHandler { get; set; }
        /// <summary>
        /// called when SymbolMarketDepthSubscribed/SymbolMarketDepthUnsubscribed is fired by the host.
        /// Second argument is the symbol, third argument indicates if this is a subscribe request or unsubscribe
        /// </summary>
        public Action< TestPlugin, string, bool > SymbolMarketDepthSubscribedHandler { get; set; }

        public Action< TestPlugin > OnHostAttachHandler { get; set; }

        public void OnHostAttach(IPluginHost Host)
        {
            PluginHost = Host;
            Host.PumpMessages += () => { if(PumpMessagesHandler != null) PumpMessagesHandler(this); };
            Host.SymbolSubscribed += (Symbol) => { if(SymbolSubscribedHandler != null) SymbolSubscribedHandler(this, Symbol, true); };
            Host.SymbolUnsubscribed += (Symbol) => { if(SymbolSubscribedHandler != null) SymbolSubscribedHandler(this, Symbol, false); };
            Host.SymbolQuoteSubscribed += (Symbol) => { if(SymbolQuoteSubscribedHandler != null) SymbolQuoteSubscribedHandler(this, Symbol, true); };
            Host.SymbolQuoteUnsubscribed += (Symbol) => { if(SymbolQuoteSubscribedHandler != null) SymbolQuoteSubscribedHandler(this, Symbol, false); };
            Host.SymbolMarketDepthSubscribed += (Symbol) => { if(SymbolMarketDepthSubscribedHandler != null) SymbolMarketDepthSubscribedHandler(this, Symbol, true); };
            Host.SymbolMarketDepthUnsubscribed += (Symbol) => { if(SymbolMarketDepthSubscribedHandler != null) SymbolMarketDepthSubscribedHandler(this, Symbol, false); };
            if(OnHostAttachHandler != null) OnHostAttachHandler(this);
        }

        public void OnHostDetach()
        {
        }

        public Action< TestPlugin, ConnectionSettings> ConnectHandler { get; set; }        
        public void Connect(ConnectionSettings Settings)
        {
            ConnectionSettings = Settings;
            if( ConnectHandler != null)
                ConnectHandler(this, Settings);
            else
                throw new NotImplementedException();
        }
        /// <summary>
        /// Default handler that simulates a successful connection: reports the connected state,
        /// sends the default accounts and signals the end of all history.
        /// </summary>
        public static void DefaultConnectHandler(TestPlugin Plugin, ConnectionSettings Settings)
        {
            Plugin.PluginHost.SendConnectionState(ConnectionState.Connected);
            Plugin.PluginHost.SendAccounts(Plugin.DefaultAccounts);
            Plugin.PluginHost.EndOfAllHistory();
        }

        public Action< TestPlugin > DisconnectHandler { get; set; }

        public void Disconnect()
        {
            if (DisconnectHandler != null) DisconnectHandler(this);
            else PluginHost.SendConnectionState(ConnectionState.Disconnected);
        }

        public IConnectionSettingsPage CreateConnectionSettingsPage()
        {
            throw new NotImplementedException();
        }

        public ISymbolLookupPage CreateSymbolLookupPage()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// List of supported order types
        /// </summary>
		public List< OrderTypeDeclaration > SupportedOrderTypes { get; set; }
        /// <summary>
        /// List of default (test) accounts
        /// </summary>
        public IEnumerable< AccountData > DefaultAccounts { get; set; }
        /// <summary>
        /// Default test account
        /// </summary>
        public string DefaultAccount { get { return DefaultAccounts.First().Id; } }
        public OrderTypeDeclaration[] GetSupportedOrderTypes()
        {
            return SupportedOrderTypes.ToArray();
        }

        public Func<TestPlugin, IInputSymbol, string> MapSymbolFromHandler { get; set; }
        public string MapSymbolFrom(IInputSymbol Symbol)
        {
            if (MapSymbolFromHandler != null)
                return MapSymbolFromHandler(this, Symbol);
            return String.Empty;
        }

        public void PlaceOrder(OrderData order, IMethodRequest request)
        {
            throw new NotImplementedException();
        }

        public void ReplaceOrder(OrderData order, IMethodRequest request)
        {
            throw new NotImplementedException();
        }

        public void CancelOrder(string orderId, IMethodRequest request)
        {
            throw new NotImplementedException();
        }

        public Action< TestPlugin, IOrderTicket > UpdateControlsHandler { get; set; }
        public void UpdateControls(IOrderTicket orderTicket)
        {
            if( UpdateControlsHandler != null)
                UpdateControlsHandler( this, orderTicket);
        }

        public void RethrowError()
        {
            if (Error != null) throw Error;
        }
        private static string[] AccountList = new[] { "ACCOUNT1", "ACCOUNT2" };
    }
}
