namespace PrivaRex
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using MiroZa.quaviRel.Trading;
	using MiroZa.quaviRel.Trading.Attributes;



	/// <summary>
	/// Trading plugin skeleton.
	/// </summary>
	[SupportedSymbolTypes(SymbolType.Future, SymbolType.MyStockFuturesALL, SymbolType.MyStockFuturesFNB, SymbolType.MyStockForwardALL, SymbolType.MyStockForwardFNB, SymbolType.FutureOption, SymbolType.MyStockFutOption, SymbolType.StockOption, SymbolType.CFD, SymbolType.TMCFutSpreadFNB, SymbolType.Spread, SymbolType.TMCFutSpreadOption)]
	[Plugin(SupportOfMMSShouldBeEnabled = true, AreOrderIDsPermanent = true, DataStreamingSupported = true)]
	[Dependency("Core", "11.8.0.0")]
	public sealed class Plugin : IPlugin
	{
		#region Interface IPlugin Implementation ---------------------------------------------------

		/// <summary>
		/// Attaches the trading host.
		/// </summary>
		/// <param name="Host">The host.</param>
		public void OnHostAttach(IPluginHost Host)
		{
			// Stored for every later callback; Connect, Disconnect and symbol events dereference
			// it without a null check.
			PluginHost = Host;
			// Subscribing here means symbol details are looked up as soon as the host subscribes a
			// symbol.
			PluginHost.SymbolSubscribed += OnSymbolSubscribed;
			PluginHost.SymbolUnsubscribed += OnSymbolUnsubscribed;
		}

		/// <summary>
		/// Detaches the trading host.
		/// </summary>
		public void OnHostDetach()
		{
			// Events attached in OnHostAttach are not removed here, so a subscription arriving
			// after detach would dereference a null host.
			PluginHost = null;
		}

		/// <summary>
		/// Connects the specified connection settings.
		/// </summary>
		/// <param name="ConnectionSettings">The connection settings.</param>
		public void Connect(ConnectionSettings ConnectionSettings)
		{
			// Reports connected at once, with no broker round trip, then sends one fixed demo
			// account.
			PluginHost.SendConnectionState(ConnectionState.Connected);

			PluginHost.SendAccount(new AccountData("Demo USD Account") { Balance = 100000 });

			// Tells the host that no order or position history follows.
			PluginHost.EndOfAllHistory();
		}

		/// <summary>
		/// Disconnects.
		/// </summary>
		public void Disconnect()
		{
			PluginHost.SendConnectionState(ConnectionState.Disconnected);
		}

		/// <summary>
		/// Requests order placement.
		/// </summary>
		/// <param name="order">The order to place.</param>
		/// <param name="request">Method request object. Provides information to associate method callbacks with this request.</param>
		public void PlaceOrder(OrderData order, IMethodRequest request)
		{
		}

		/// <summary>
		/// Requests order replacement.
		/// </summary>
		/// <param name="order">The order to replace.</param>
		/// <param name="request">Method request object. Provides information to associate method callbacks with this request.</param>
		public void ReplaceOrder(OrderData order, IMethodRequest request)
		{
		}

		/// <summary>
		/// Requests order cancellation
		/// </summary>
		/// <param name="orderId">The id of order to cancel.</param>
		/// <param name="request">Method request object. Provides information to associate method callbacks with this request.</param>
		public void CancelOrder(string orderId, IMethodRequest request)
		{
		}

		/// <summary>
		/// Updates the controls for the provided ticket based on the specific parameters.
		/// For example, if you want to filter out the TIF parameters based on the order type that the user has chosen, then this is the place
		/// to do just that.
		/// </summary>
		/// <param name="orderTicket">The order ticket that needs to be modified.</param>
		public void UpdateControls(IOrderTicket orderTicket)
		{
		}

		/// <summary>
		/// Returns an array of the supported OrderType objects that are used by the plugin.
		/// These are the supported order types for the Order Entry panel to use.
		/// </summary>
		/// <returns>
		/// An array of the supported order type objects
		/// </returns>
		public OrderTypeDeclaration[] GetSupportedOrderTypes()
		{
			// Trailing Stop has no standard mapping, so it is declared by display name only.
			return new OrderTypeDeclaration[]
			{
				new OrderTypeDeclaration(StandardOrderType.Market, new OrderType(MySupportedOrderTypes.Market)),
				new OrderTypeDeclaration(StandardOrderType.Limit, new OrderType(MySupportedOrderTypes.Limit)),
				new OrderTypeDeclaration(StandardOrderType.Stop, "Stop Order", new OrderType(MySupportedOrderTypes.Stop)),
				new OrderTypeDeclaration(StandardOrderType.StopLimit, "Stop-Limit Order", new OrderType(MySupportedOrderTypes.StopLimit)),
				new OrderTypeDeclaration("Trailing Stop", new OrderType(MySupportedOrderTypes.TrailingStop))
			};
		}

		/// <summary>
		/// Returns null when the lookup finds nothing or the symbol type has no query filters, so
		/// the host treats the symbol as unmapped.
		/// </summary>
		public string MapSymbolFrom(IInputSymbol symbol)
        {
            try
            {
                // Network call on the caller's thread; WebException and serialization errors are
                // not caught here and propagate.
                var symbolFromHost = SymbolSearch.SymbolSearch.Search(symbol.VelleMexSymbol);
                System.Diagnostics.Trace.TraceInformation(
                        "Mapped {0} on {1}. Exchange: {2}. Description: {3}", 
                        symbol.Symbol, 
                        symbolFromHost.Symbol, 
                        symbolFromHost.Exchange, 
                        symbolFromHost.Description);
                return symbolFromHost.Symbol;
            }
            catch(InvalidOperationException)
            {
                // InvalidOperationException covers both an empty result list (First on no
                // elements) and a null response stream.
                System.Diagnostics.Trace.TraceError("Can't find anything");
                return null;
            }
            catch (ArgumentOutOfRangeException)
            {
                // Raised by SymbolTypeSepecificFilters or
                // EsignalDescriptionCommonWordsForSymbolType for types other than futures, future
                // options and all-spreads.
                System.Diagnostics.Trace.TraceError("Not supported symbol type");
                return null;
            }
        }

        /// <summary>
        /// Looks up the broker symbol again by its own code and publishes contract details, or an
        /// invalid symbol if nothing is found.
        /// </summary>
        private void OnSymbolSubscribed(string symbolId)
        {
            try
            {
                // Takes the first hit for the plain broker code with no relevance ranking.
                var symbolFromHost = SymbolSearch.SymbolSearch.SearchByQuareviaSymbol(symbolId);
                // Any type other than "Future" is published as a future option, including spreads.
                var symbol = new SymbolData(symbolId)
                {
                    Description = symbolFromHost.Description,
                    Exchange = symbolFromHost.Exchange,
                    Type = symbolFromHost.Type == "Future" ? SymbolType.Future : SymbolType.FutureOption,
                    Valid = true,
                    MinMovement = 1,
                    PriceScale = (int)(1d / symbolFromHost.Tick.Size),
                    PointValue = symbolFromHost.Tick.PointValue / symbolFromHost.Tick.Size,
                };
                // Reached only if the lookup succeeded; other exceptions escape the event handler.
                PluginHost.SendSymbol(symbolId, symbol);
            }
            catch(InvalidOperationException)
            {
                // An empty result still answers the host, marking the symbol invalid instead of
                // leaving it unresolved.
                var symbol = new SymbolData(symbolId)
                    {
                        Valid = false
                    };
                PluginHost.SendSymbol(symbolId, symbol);
            }
        }

        private void OnSymbolUnsubscribed(string symbolId)
        {
        }

        /// <summary>
		/// Optionally creates a control that will be used to configure connection parameters.
		/// </summary>
		/// <returns>The object that implements quaviRel.Trading.UI.IConnectionSettings,
		/// containing controls used to display and change connection settings.</returns>
		public IConnectionSettingsPage CreateConnectionSettingsPage()
		{
			return null;
		}

		/// <summary>
		/// Optionally creates a symbol lookup control that will be used
		/// to look up and add symbols to the trading host.
		/// </summary>
		/// <returns>The object that implements quaviRel.Trading.UI.ISymbolLookupPage,
		/// containing controls used to define how to display and add symbols.</returns>
		public ISymbolLookupPage CreateSymbolLookupPage()
		{
			return null;
		}

		/// <summary>
		/// Called when a given symbol starts being used in calculation.
		/// </summary>
		/// <param name="symbolId">The id of the new symbol.</param>
		private void OnSymbolQuoteSubscribed(string symbolId)
		{
		}

		/// <summary>
		/// Called when a given symbol stops being used in calculation.
		/// </summary>
		/// <param name="symbolId">The id of the removed symbol.</param>
		private void OnSymbolQuoteUnsubscribed(string symbolId)
		{
		}

		/// <summary>
		/// Called when a given symbol starts being used in calculation.
		/// </summary>
		/// <param name="symbolId">The id of the new symbol.</param>
		private void OnSymbolMarketDepthSubscribed(string symbolId)
		{
		}

		/// <summary>
		/// Called when a given symbol stops being used in calculation.
		/// </summary>
		/// <param name="symbolId">The id of the removed symbol.</param>
		private void OnSymbolMarketDepthUnsubscribed(string symbolId)
		{
		}

		#endregion Interface IPlugin Implementation ------------------------------------------------

		#region Private Properties ------------------------------------------------

		/// <summary>
		/// Null before OnHostAttach and after OnHostDetach.
		/// </summary>
		private IPluginHost PluginHost { get; set; }

		#endregion Private Properties ------------------------------------------------
	}
}
