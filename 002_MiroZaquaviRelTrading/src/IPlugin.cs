using MiroZa.quaviRel.Trading.Internals;
using System;
using System.Linq;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// quaviRel trading plugin.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Called when a plugin host instance is attached to the instance of the plugin.
        /// </summary>
        /// <param name="Host">Instance of <see cref="IPluginHost"/> that connected to the plugin.</param>
        void OnHostAttach(IPluginHost Host);

        /// <summary>
        /// Called when a plugin host instance is detached from the instance of the plugin.
        /// </summary>
        void OnHostDetach();

        /// <summary>
        /// Connect to the broker.
        /// </summary>
        /// <param name="Settings">Logon or connection settings.</param>
        void Connect(ConnectionSettings Settings);

        /// <summary>
        /// Disconnect from the broker.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Create a custom settings page.
        /// </summary>
        /// <returns>Instance of <see cref="IConnectionSettingsPage"/>, or null.</returns>
        IConnectionSettingsPage CreateConnectionSettingsPage();

        /// <summary>
        /// Create a custom lookup page.
        /// </summary>
        /// <returns>Instance of <see cref="ISymbolLookupPage"/>, or null.</returns>
        ISymbolLookupPage CreateSymbolLookupPage();

        /// <summary>
        /// Update the controls to reflect the broker-supported data.
        /// </summary>
        /// <param name="orderTicket">Instance of <see cref="IOrderTicket"/>.</param>
        void UpdateControls(IOrderTicket orderTicket);

        /// <summary>
        /// Place new order with a broker.
        /// </summary>
        /// <param name="order">Order object.</param>
        /// <param name="request">Request object.</param>
        void PlaceOrder(OrderData order, IMethodRequest request);

        /// <summary>
        /// Replace existing order with a broker.
        /// </summary>
        /// <param name="order">Order object.</param>
        /// <param name="request">Request object.</param>
        void ReplaceOrder(OrderData order, IMethodRequest request);

        /// <summary>
        /// Cancel existing order with a broker.
        /// </summary>
        /// <param name="orderId">Order identifier.</param>
        /// <param name="request">Request object.</param>
        void CancelOrder(string orderId, IMethodRequest request);

        /// <summary>
        /// Retrive an array of the supported order types.
        /// </summary>
        /// <returns>Collection of <see cref="OrderTypeDeclaration"/> items.</returns>
        OrderTypeDeclaration[] GetSupportedOrderTypes();

        /// <summary>
        /// Convert an quaviRel symbol string to a string that is acceptable by the broker.
        /// </summary>
        /// <param name="Symbol">Symbol object being traded.</param>
        /// <returns>Formatted symbol string.</returns>
        string MapSymbolFrom(IInputSymbol Symbol);
    }
}
