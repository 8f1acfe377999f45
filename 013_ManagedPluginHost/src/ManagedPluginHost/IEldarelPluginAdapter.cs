using System.Linq;
using MiroZa.quaviRel.Trading;
using System.Runtime.InteropServices;
using Trading;

namespace ManagedPluginHost
{
    /// <summary>
    /// Contains event and methods for plugin adaptation
    /// </summary>
    public interface IEldarelPluginAdapter
    {
        /// <summary>
        /// Fired when connection state data is received from plugin
        /// </summary>
        event ConnectionStateDataEventHandler OnConnectionStateDataEventHandler;

        /// <summary>
        /// Fired when connection state is received from plugin
        /// </summary>
        event ConnectionStateEventHandler OnConnectionStateEventHandler;

        /// <summary>
        /// Fired when symbol data is received from plugin
        /// </summary>
        event SymbolDataEventHandler OnSymbolDataEventHandler;

        /// <summary>
        /// Fired when quote is received from plugin
        /// </summary>
        event QuoteDataEventHandler OnQuoteDataEventHandler;

        /// <summary>
        /// Fired when market depth is received from plugin
        /// </summary>
        event MarketDepthDataEventHandler OnMarketDepthDataEventHandler;

        /// <summary>
        /// Fired when order data is received from plugin
        /// </summary>
        event OrderDataEventHandler OnOrderDataEventHandler;

        /// <summary>
        /// Fired when position data is received from plugin
        /// </summary>
        event PositionDataEventHandler OnPositionDataEventHandler;

        /// <summary>
        /// Fired when execution data is received from plugin
        /// </summary>
        event ExecutionDataEventHandler OnExecutionDataEventHandler;

        /// <summary>
        /// Fired when account data is received from plugin
        /// </summary>
        event AccountDataEventHandler OnAccountDataEventHandler;

        /// <summary>
        /// Fired when message data is received from plugin
        /// </summary>
        event MessageDataEventHandler OnMessageDataEventHandler;

        /// <summary>
        /// Fired when order operation(place,replace or cancel) is completed
        /// </summary>
        event OrderOperationCompletedEventHandler OnOrderOperationCompletedEventHandler;

        /// <summary>
        /// Used to connect to server
        /// </summary>
        /// <param name="connectionString">connectionString validation format is plugin specific</param>
        void Connect(string connectionString);

        /// <summary>
        /// Used to disconnect from server
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Used to subscribe for symbol events
        /// </summary>
        /// <param name="symbolId">Subscription key</param>
        void SubscribeSymbol(string symbolId);

        /// <summary>
        /// Used to unsubscribe from symbol events
        /// </summary>
        /// <param name="symbolId">Subscription key</param>
        void UnsubscribeSymbol(string symbolId);

        /// <summary>
        /// Used to subscribe for quote events
        /// </summary>
        /// <param name="symbolId">Subscription key</param>
        void SubscribeQuote(string symbolId);

        /// <summary>
        /// Used to unsubscribe from quote events
        /// </summary>
        /// <param name="symbolId">Subscription key</param>
        void UnsubscribeQuote(string symbolId);

        /// <summary>
        /// Used to subscribe for market depth events
        /// </summary>
        /// <param name="symbolId">Subscription key</param>
        void SubscribeMarketDepth(string symbolId);

        /// <summary>
        /// Used to unsubscribe from market depth events
        /// </summary>
        /// <param name="symbolId">Subscription key</param>
        void UnsubscribeMarketDepth(string symbolId);

        /// <summary>
        /// Used to get domain names available for order identified by OE_ORDER_TOPIC record passed in as a parameter
        /// </summary>
        /// <param name="orderData">Record is expected as an input parameter and will be modified with the domains</param>
        /// <param name="place">Indicates if readonly list of array params are mandatory when placing order</param>
        /// <returns><see cref="Trading.DomainsAndReadonly"/> object</returns>
        Trading.DomainsAndReadonly GetDomains(ApplicationSideRecordData orderData, [MarshalAs(UnmanagedType.U1)]bool place);

        /// <summary>
        /// Used to get domain names available for multileg order identified by OE_ORDER_TOPIC record passed in as a parameter
        /// </summary>
        /// <param name="orderData">Record is expected as an input parameter and will be modified with the domains</param>
        /// <param name="place">Indicates if readonly list of array params are mandatory when placing order</param>
        /// <returns><see cref="Trading.DomainsAndReadonly"/> object</returns>
        Trading.DomainsAndReadonly GetMultilegOrderDomains(ApplicationSideRecordData orderData, [MarshalAs(UnmanagedType.U1)]bool place);

        /// <summary>
        /// Used to send a place order to the plugin
        /// </summary>
        /// <param name="orderData">Contains the order data which must be valid according to a meta information object</param>
        /// <param name="handler">Used for processing the response from the server</param>
        void PlaceOrder(ApplicationSideRecordData orderData, OrderOperationCompletedEventHandler handler);

        /// <summary>
        /// Used to send a replace order to the plugin
        /// </summary>
        /// <param name="orderData">Contains the order data which must be valid according to a meta information object</param>
        /// <param name="handler">Used for processing the response from the server</param>
        void ReplaceOrder(ApplicationSideRecordData orderData, OrderOperationCompletedEventHandler handler);

        /// <summary>
        /// Used to send a cancel order to the plugin
        /// </summary>
        /// <param name="orderData">Contains the order data which must be valid according to a meta information object</param>
        /// <param name="handler">Used for processing the response from the server</param>
        void CancelOrder(ApplicationSideRecordData orderData, OrderOperationCompletedEventHandler handler);

        /// <summary>
        /// Used for mapping symbols from order dialog to DLL
        /// </summary>
        /// <param name="userInput">The data</param>
        /// <returns>Mapped symbol</returns>
        string MapSymbolFrom(TestUserInput userInput);
    }
}
