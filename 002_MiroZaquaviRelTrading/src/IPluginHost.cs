using MiroZa.quaviRel.Trading.Internals;
using System.Linq;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Signature of an <see cref="IPluginHost"/> symbol event.
    /// </summary>
    /// <param name="SymbolId">quaviRel symbol string.</param>
    public delegate void SymbolEventHandler(string SymbolId);

    /// <summary>
    /// Signature of an <see cref="IPluginHost"/> event raised to indicate that a plugin
    /// should become active and send data values to the host.
    /// </summary>
    public delegate void PumpMessagesEventHandler();

    /// <summary>
    /// Provides facilities for sending data into quaviRel instance.
    /// </summary>
    public interface IPluginHost
    {
        event SymbolEventHandler SymbolSubscribed;
        event SymbolEventHandler SymbolUnsubscribed;
        void SendSymbol(string OriginalSymbolId, SymbolData symbol);

        event SymbolEventHandler SymbolQuoteSubscribed;
        event SymbolEventHandler SymbolQuoteUnsubscribed;
        void SendQuote(QuoteData daily);

        event SymbolEventHandler SymbolMarketDepthSubscribed;
        event SymbolEventHandler SymbolMarketDepthUnsubscribed;
        void SendMarketDepth(MarketDepthData marketDepth);

        void SendConnectionState(ConnectionStateData value);

        void SendMessage(MessageData value);

        void SendAccount(AccountData value);
        void EndAccountHistory();
        void SendOrder(OrderData value);
        void EndOrderHistory();
        void SendPosition(PositionData value);
        void EndPositionHistory();
        void SendExecution(ExecutionData value);
        void EndExecutionHistory();

        /// <summary>
        /// Event raised by quaviRel to request any messages from the broker.
        /// </summary>
        event PumpMessagesEventHandler PumpMessages;
        
        /// <summary>
        /// Set a custom directory for logging any activity by the underlying driver.
        /// </summary>
        /// <param name="Value">Full directory path on the file system where logs should be stored.</param>
        void SetCustomLogsDirectory(string Value);
    }
}
