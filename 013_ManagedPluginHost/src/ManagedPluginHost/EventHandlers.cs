using System;
using MiroZa.quaviRel.Trading;
using Trading;

namespace ManagedPluginHost
{
    /// <summary>
    /// EventHandler for connection state data
    /// </summary>
    /// <param name="connectionStateData"><see cref="ConnectionStateData"/> object</param>
    public delegate void ConnectionStateDataEventHandler(ConnectionStateData connectionStateData);
    /// <summary>
    /// EventHandler for connection state
    /// </summary>
    /// <param name="connectionState"><see cref="ConnectionState"/> object</param>
    public delegate void ConnectionStateEventHandler(ConnectionState connectionState);
    /// <summary>
    /// EventHandler for message data
    /// </summary>
    /// <param name="messageData"><see cref="ApplicationSideRecordData"/> object</param>
    public delegate void MessageDataEventHandler(ApplicationSideRecordData messageData);
    /// <summary>
    /// EventHandler for symbol data
    /// </summary>
    /// <param name="symbolData"><see cref="SymbolData"/> object</param>
    public delegate void SymbolDataEventHandler(SymbolData symbolData);
    /// <summary>
    /// Eventhandler for market depth data
    /// </summary>
    /// <param name="marketDepthData"><see cref="MarketDepthData"/> object</param>
    public delegate void MarketDepthDataEventHandler(MarketDepthData marketDepthData);
    /// <summary>
    /// EventHandler for order data
    /// </summary>
    /// <param name="orderData"><see cref="ApplicationSideRecordData"/> object</param>
    public delegate void OrderDataEventHandler(ApplicationSideRecordData orderData);
    /// <summary>
    /// EventHandler for position data
    /// </summary>
    /// <param name="positionData"><see cref="ApplicationSideRecordData"/> object</param>
    public delegate void PositionDataEventHandler(ApplicationSideRecordData positionData);
    /// <summary>
    /// EventHandler for execution data
    /// </summary>
    /// <param name="executionData"><see cref="ApplicationSideRecordData"/> object</param>
    public delegate void ExecutionDataEventHandler(ApplicationSideRecordData executionData);
    /// <summary>
    /// EventHandler for account data
    /// </summary>
    /// <param name="accountData"><see cref="ApplicationSideRecordData"/> object</param>
    public delegate void AccountDataEventHandler(ApplicationSideRecordData accountData);
    /// <summary>
    /// EventHandler for quote data
    /// </summary>
    /// <param name="quoteData"><see cref="QuoteData"/> object</param>
    public delegate void QuoteDataEventHandler(QuoteData quoteData);
    /// <summary>
    /// EventHandler for order operation
    /// </summary>
    /// <param name="orderData"><see cref="ApplicationSideRecordData"/> object</param>
    /// <param name="error">Returns error code</param>
    public delegate void OrderOperationCompletedEventHandler(ApplicationSideRecordData orderData, string error);
}
