/*
 * Connects the host's trading plugin interface to a brokerage connection and relays its account,
 * position and order data back to the host. Connect checks the settings, takes an account lock and
 * starts a connect through ConnectionFactory. Its callbacks then either build the controllers,
 * subscribe to account and position events and send the full history, or report a blocked or
 * disconnected state. Order calls and ticket updates are passed on to OrdersController and
 * OrderTicketController and depend on OnConnected having set the connection. Cleanup runs on
 * failure, on a disconnect notice or on Disconnect, and releases subscriptions, controllers, the
 * connect operation, the lock and the connection.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BranoVex;
using BranoVex.Extensions;
using VelraNor.ConnectionSettingsWindows;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;
using log4net;

namespace VelraNor
{
  [Plugin(
    SupportOfMMSShouldBeEnabled = true,
    AreOrderIDsPermanent = true, 
    DataStreamingSupported = true,
    EntitlementBit = "JALMEREX")]
  [SupportedSymbolTypes(SymbolType.Forex, SymbolType.Future)]
  [DependencyAttribute("Core", "12.1.3675.0")]
  internal sealed class Plugin : IPlugin
  {
    /// <summary>
    /// Set in OnHostAttach and cleared in OnHostDetach; every handler and state report goes through
    /// it.
    /// </summary>
    private IPluginHost pluginHost;
    private static readonly ILog log = LogManager.GetLogger(typeof(Plugin));

    private SymbolInfoController symbolInfoController;
    private QuoteSubscriptionsController quoteSubscriptionsController;
    private OrdersController ordersController;

    /// <summary>
    /// Null until OnConnected runs; event handlers, symbol lookup and ticket updates read it.
    /// </summary>
    private Connection connection;
    /// <summary>
    /// Handle returned by ConnectionFactory.Connect and disposed in Cleanup.
    /// </summary>
    private IDisposable connectionOperation;
    private IDisposable accountLocker;

    /// <summary>
    /// Set whenever a Blocked state is reported, and reset at the start of Connect. While it is
    /// set, Disconnect does nothing, so the blocked state stays on the host.
    /// </summary>
    private bool connectionBlocked;

    #region IPlugin
    public void OnHostAttach(IPluginHost host)
    {
      pluginHost = host;

      pluginHost.SetCustomLogsDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "JALMEREX_eSignal_Plugin"));
    }

    public void OnHostDetach()
    {
      pluginHost = null;
    }

    private void OnAccountChanged(object sender, AccountChangedEventArgs accountChangedEventArgs)
    {
      pluginHost.SendAccount(accountChangedEventArgs.Account.ToAccountData());
    }

    /// <summary>
    /// Sends accounts first, then the positions of all accounts, then each account's open orders
    /// one account at a time, and finishes with EndOfAllHistory after the last account.
    /// </summary>
    private void SendHistory()
    {
      var enumerable = connection.Accounts.ToAccountData();
      log.InfoMessage("Accounts History", enumerable);

      pluginHost.SendAccounts(connection.Accounts.ToAccountData());

      var multiPositions = connection.Accounts
                                     .SelectMany(account => account.PositionsStorage.Positions)
                                     .ToPositionData(connection.Symbols);

      log.InfoMessage("Positions History", multiPositions);
      pluginHost.SendPositions(multiPositions);

      log.Info("Orders History");
      foreach (var account in connection.Accounts)
      {
        var multiOpenOrders = account.OrdersStorage
                                     .Orders
                                     .ToOrderData(account);

        log.Info(multiOpenOrders);
        pluginHost.SendOrders(multiOpenOrders);
      }

      pluginHost.EndOfAllHistory();
    }

    private void SubscribeOnAccountsUpdates()
    {
      foreach (var account in connection.Accounts)
        account.AccountChanged += OnAccountChanged;
    }

    private void UnsubscribeOnAccountsUpdates()
    {
      foreach (var account in connection.Accounts)
        account.AccountChanged -= OnAccountChanged;
    }

    /// <summary>
    /// Positions already stored get their PositionChanged handler here; positions added later are
    /// hooked up in OnPositionAdded.
    /// </summary>
    private void SubscribeOnPositionsUpdates()
    {
      foreach (var position in connection.Accounts.SelectMany(account => account.PositionsStorage.Positions))
        position.PositionChanged += OnPositionChanged;

      foreach (var account in connection.Accounts.Select(account => account.PositionsStorage))
        account.PositionAdded += OnPositionAdded;
    }

    private void UnsubscribeOnPositionsUpdates()
    {
      foreach (var position in connection.Accounts.SelectMany(account => account.PositionsStorage.Positions))
        position.PositionChanged -= OnPositionChanged;

      foreach (var account in connection.Accounts.Select(account => account.PositionsStorage))
        account.PositionAdded -= OnPositionAdded;
    }

    /// <summary>
    /// Subscribes the new position to changes before sending it, so later updates to it also reach
    /// the host. First throws if the position's symbol is missing from connection.Symbols.
    /// </summary>
    private void OnPositionAdded(object sender, PositionAddedEventArgs positionAddedEventArgs)
    {
      IPosition position = positionAddedEventArgs.Position;
      position.PositionChanged += OnPositionChanged;

      var symbolDescription = connection.Symbols.First(symbl => symbl.Symbol == position.Symbol);
      pluginHost.SendPosition(position.ToPositionData(symbolDescription));
    }

    /// <summary>
    /// Each change resends the whole position rather than a delta.
    /// </summary>
    private void OnPositionChanged(object sender, PositionChangedEventArgs positionChangedEventArgs)
    {
      IPosition position = positionChangedEventArgs.Position;
      var symbolDescription = connection.Symbols.First(symbl => symbl.Symbol == position.Symbol);
      pluginHost.SendPosition(position.ToPositionData(symbolDescription));
    }

    public IConnectionSettingsPage CreateConnectionSettingsPage()
    {
      return new ConnectionSettingsPage();
    }

    public ISymbolLookupPage CreateSymbolLookupPage()
    {
      return new SymbolLookupPage(connection);
    }

    public void UpdateControls(IOrderTicket orderTicket)
    {
      OrderTicketController.UpdateControls(orderTicket, connection);
    }

    /// <summary>
    /// The host's order is cast to this plugin's OrderData subtype; an order of any other type
    /// throws InvalidCastException.
    /// </summary>
    public void PlaceOrder(MiroZa.quaviRel.Trading.OrderData order, IMethodRequest request)
    {
      ordersController.PlaceOrder((OrderData) order, request);
    }

    public void ReplaceOrder(MiroZa.quaviRel.Trading.OrderData order, IMethodRequest request)
    {
      ordersController.ReplaceOrder((OrderData) order, request);
    }

    public void CancelOrder(string orderId, IMethodRequest request)
    {
      ordersController.CancelOrder(orderId, request);
    }

    public OrderTypeDeclaration[] GetSupportedOrderTypes()
    {
      return OrderTypes.SupportedOrderTypes;
    }

    public string MapSymbolFrom(IInputSymbol symbol)
    {
      return symbolInfoController.MapSymbolFrom(symbol);
    }

    public void Connect(MiroZa.quaviRel.Trading.ConnectionSettings settings)
    {
      if (SynchronizationContext.Current == null)
      {
        //it is needed to avoid possible deadlock between BranoVex and INetConnection
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
      }
      // The host's settings object must be this plugin's ConnectionSettings type, or the cast
      // throws.
      var connectionSettings = (ConnectionSettings) settings;
      connectionBlocked = false;

      SendStateAndMessage(ConnectionState.Connecting, "Connecting");

      var description = ConnectionsStorage.Connections
                                          .FirstOrDefault(connectionDescription => connectionDescription.Name == connectionSettings.CurrentConnection);

      // Reports Connecting first, then switches to Blocked and stops if the chosen connection name
      // is not in ConnectionsStorage.
      if (description == null)
      {
        SendBlockedState("Invalid connection, please review your connection settings");
        return;
      }

      try
      {
        // An InvalidOperationException from AccountLocker stops the connect, and its message
        // becomes the blocked message.
        accountLocker = new AccountLocker(connectionSettings);
      }
      catch (InvalidOperationException exception)
      {
        SendBlockedState(exception.Message);
        return;
      }

      // Only a connection named exactly "Demo" is reported as demo; every other name counts as
      // live.
      var environment = description.Name == "Demo" 
                        ? ConnectionEnvironment.Demo 
                        : ConnectionEnvironment.Live;

      connectionOperation = ConnectionFactory.Connect(new ConnectionArgs
      {
        ConnectionName = description.Name,
        ConnectionUrl = description.Url,
        Login = connectionSettings.Login,
        Password = connectionSettings.Password,
        OnFailedConnection = OnFail,
        OnSuccessConnection = jalmerexConnection =>OnConnected(jalmerexConnection, environment),
        OnConnectionDisconnected = OnConnectionDisconnected
      });
    }

    /// <summary>
    /// Reports Connected first; the connection and controllers are set next, and then the
    /// subscriptions and history follow.
    /// </summary>
    private void OnConnected(Connection jalmerexConnection, ConnectionEnvironment environment)
    {
      pluginHost.SendMessage("Connected");
      pluginHost.SendConnectionState(new ConnectionStateData(ConnectionState.Connected, environment)
                                     {
                                       StrategiesCanOnlyApply = true
                                     });

      connection = jalmerexConnection;
      symbolInfoController = new SymbolInfoController(connection, pluginHost);
      quoteSubscriptionsController = new QuoteSubscriptionsController(connection, pluginHost);
      ordersController = new OrdersController(connection, pluginHost);

      SubscribeOnAccountsUpdates();
      SubscribeOnPositionsUpdates();

      SendHistory();
    }

    /// <summary>
    /// A failed connect leaves the plugin blocked, so a later Disconnect from the host sends
    /// nothing.
    /// </summary>
    private void OnFail(string error)
    {
      SendBlockedState(error);

      Cleanup();
    }

    private void OnConnectionDisconnected()
    {
      pluginHost.SendConnectionState(ConnectionState.Disconnected);

      Cleanup();
    }

    private void SendBlockedState(string message)
    {
      connectionBlocked = true;
      SendStateAndMessage(ConnectionState.Blocked, message);
    }

    private void SendStateAndMessage(ConnectionState connectionState, string message)
    {
      pluginHost.SendMessage(message);
      pluginHost.SendConnectionState(connectionState);
    }

    public void Disconnect()
    {
      if (connectionBlocked)
        return;

      SendStateAndMessage(ConnectionState.Disconnected, "Disconnected");

      Cleanup();
    }

    private void Cleanup()
    {
      // Unsubscribing runs first, while connection still holds the accounts and positions the
      // handlers must be removed from.
      if (connection != null)
      {
        UnsubscribeOnAccountsUpdates();
        UnsubscribeOnPositionsUpdates();
      }

      // Each release checks for null first, so Cleanup also works after a connect that failed
      // before the controllers or the lock were created.
      if (ordersController != null)
      {
        ordersController.Dispose();
        ordersController = null;
      }

      if (quoteSubscriptionsController != null)
      {
        quoteSubscriptionsController.Dispose();
        quoteSubscriptionsController = null;
      }

      if (symbolInfoController != null)
      {
        symbolInfoController.Dispose();
        symbolInfoController = null;
      }

      if (connectionOperation != null)
      {
        connectionOperation.Dispose();
        connection = null;
      }

      if (accountLocker != null)
      {
        accountLocker.Dispose();
        accountLocker = null;
      }

      if (connection != null)
      {
        connection.Dispose();
        connection = null;
      }
    }
    #endregion
  }
}
