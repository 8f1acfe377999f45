/*
 * Drives a trading plug-in from a form. Connect creates a Connection, loads the plug-in,
 * subscribes to its error, log and state events, binds the five list views through GridController
 * and starts a 250 ms timer. Each tick either runs a queued reconnect or pumps host messages, and
 * a connection whose disconnect was requested is destroyed after a later pump. State changes
 * refresh the menus and status line. Order actions in the context menu act only on rows whose
 * record state is Working.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;
using ManagedPluginHost;
using Trading;

namespace TradingAPITestRunner
{
    public partial class AccountManager : Form
    {
        /// <summary>
        /// UpdateControls runs here with no connection, so only Connect is enabled and the status
        /// reads Disconnected.
        /// </summary>
        public AccountManager(EventLogWindow eventViewer)
        {
            InitializeComponent();
            EventViewer = eventViewer;
            FormClosed += OnFormClosed;
            UpdateControls();
        }

        #region Connection Management

        /// <summary>
        /// Must be set before Connect, which reads PluginDirectory and ConnectionString; a null
        /// config throws inside Connect's try and is shown in a message box.
        /// </summary>
        public ITestConfig TestConfig { get; set; }
        private Timer pumpMessagesTimer;
        /// <summary>
        /// Set by InitiateReconnect and cleared by DoReconnect on the next timer tick, so the
        /// reconnect runs from the timer and not inside the state-change callback.
        /// </summary>
        private bool reconnectPending;
        private Connection connection;
        /// <summary>
        /// True once a disconnect was requested while connected or connecting; DoPumpMessages
        /// destroys the connection after a pump returns while this is set.
        /// </summary>
        private bool needDestroyConnection = false;
        private EventLogWindow EventViewer { get; set; }

        private void OnConnectToolStripMenuItemClicked(object sender, EventArgs e)
        {
            Connect();
            UpdateControls();
        }

        private void OnDisconnectToolStripMenuItemClicked(object sender, EventArgs e)
        {
            Disconnect();
            UpdateControls();
        }

        private void Connect()
        {
            try
            {
                if (connection != null && IsDisconnected)
                {
                    DestroyConnection();
                }
                // Error and log handlers are attached before LoadPlugin so events raised while
                // loading are seen. The state handler is attached only after loading because it
                // goes through Plugin.
                connection = Connection.CreateInstance(TestConfig.PluginDirectory);
                connection.UnexpectedError += OnUnexpectedError;
                connection.EventLogMessage += OnEventLogMessage;

                connection.LoadPlugin();

                connection.Plugin.OnConnectionStateEventHandler += OnConnectionStateChanged;
                InitGrids();
                connection.Plugin.Connect(TestConfig.ConnectionString);

                StartPumpMessages();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                // Tears down a partly built connection. Its state is neither Connected nor
                // Connecting at this point, so it is usually destroyed at once.
                Disconnect();
            }
        }

        private void OnEventLogMessage(string message)
        {
            // BeginInvoke queues the call onto the form's UI thread and returns without waiting.
            BeginInvoke(new MethodInvoker(() => EventViewer.AddEventMessage(message)));
        }

        private void OnUnexpectedError(UnexpectedException unexpectedException)
        {
            Disconnect();
            UpdateControls();
        }

        private void Disconnect()
        {
            if (connection == null)
            {
                return;
            }

            // Destruction is deferred to a pump tick here, because the plug-in has been asked to
            // disconnect but the instance is still in use.
            if (IsConnected || IsConnecting)
            {
                connection.Plugin.Disconnect();

                DestroyConnectionAfterStoppedMessagesPumping();
            }
            else
            {
                DestroyConnection();
            }
        }

        private void DestroyConnectionAfterStoppedMessagesPumping()
        {
            needDestroyConnection = true;
        }

        private void DestroyConnection()
        {
            connection.DestroyInstance();
            connection = null;
            needDestroyConnection = false;
        }

        private void UpdateControls()
        {
            connectToolStripMenuItem.Enabled = IsDisconnected;
            disconnectToolStripMenuItem.Enabled = IsConnected || IsConnecting;
            symbolDataWindowToolStripMenuItem.Enabled = IsConnected;
            orderTicketWindowToolStripMenuItem.Enabled = IsConnected;
            // The && short-circuit keeps connection.Host from being touched when there is no live
            // connection.
            multilegOrderToolStripMenuItem.Enabled = IsConnected && connection.Host.GetMultilegOrdersSupported();

            UpdateStatusLine();
        }

        private bool IsConnected
        {
            get { return connection != null && connection.State == ConnectionState.Connected; }
        }

        private bool IsConnecting
        {
            get { return connection != null && connection.State == ConnectionState.Connecting; }
        }

        private bool IsDisconnected
        {
            // Null counts as disconnected. A state such as Reconnecting matches none of the
            // three properties, so both Connect and Disconnect are disabled then.
            get { return connection == null || connection.State == ConnectionState.Disconnected; }
        }

        private void symbolDataWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var form = new SymbolDataWindow { Connection = connection };
            form.Show(this);
        }

        private void orderTicketWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowOrderTicketWindow();
        }

        private void OnFormClosed(object sender, FormClosedEventArgs args)
        {
            Disconnect();
            if (needDestroyConnection && connection != null)
            {
                DoPumpMessages();
            }
            StopPumpMessages();
        }

        private void AccountManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close is turned into a hide, which keeps the form and its connection
            // alive. Other close reasons let the form close, and OnFormClosed then runs.
            if (e.CloseReason != CloseReason.UserClosing)
            {
                return;
            }
            e.Cancel = true;
            Hide();
        }

        private void OnPumpMessagesTimer(object source, EventArgs args)
        {
            // A pending reconnect takes priority over pumping. With no connection and nothing
            // pending, a tick does nothing.
            if (reconnectPending)
            {
                DoReconnect();
            }
            else if (connection != null)
            {
                DoPumpMessages();
            }
        }

        private void DoReconnect()
        {
            reconnectPending = false;
            Disconnect();
            Connect();
        }

        private void DoPumpMessages()
        {
            try
            {
                // Exceptions from pumping or destroying are swallowed so the timer keeps ticking.
                // Destruction happens only after a pump has returned without throwing.
                connection.Host.PumpMessages();

                if (needDestroyConnection)
                {
                    DestroyConnection();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The flag is set first, and the reconnect itself waits for the timer. If Disconnect
        /// destroyed the connection, InitGrids clears the views; if destruction was deferred, new
        /// GridControllers are bound to the old connection.
        /// </summary>
        private void InitiateReconnect()
        {
            reconnectPending = true;
            Disconnect();
            InitGrids();
        }

        /// <summary>
        /// Safe to call twice, because an existing timer is reused. The 250 ms interval gives about
        /// four pumps a second, and Windows Forms timers tick on the UI thread.
        /// </summary>
        private void StartPumpMessages()
        {
            if (pumpMessagesTimer != null)
            {
                return;
            }
            const int pumpMessagesInterval = 250;
            pumpMessagesTimer = new Timer { Interval = pumpMessagesInterval };
            pumpMessagesTimer.Tick += OnPumpMessagesTimer;
            pumpMessagesTimer.Start();
        }

        /// <summary>
        /// The field is nulled so that a later StartPumpMessages creates a new timer.
        /// </summary>
        private void StopPumpMessages()
        {
            if (pumpMessagesTimer == null)
            {
                return;
            }
            pumpMessagesTimer.Stop();
            pumpMessagesTimer = null;
        }

        private void OnConnectionStateChanged(ConnectionState value)
        {
            // Controls are refreshed before acting, so the menus already show the new state when a
            // reconnect is queued or pumping stops.
            UpdateControls();
            if (value == ConnectionState.Reconnecting)
            {
                InitiateReconnect();
            }
            else if (value == ConnectionState.Disconnected)
            {
                StopPumpMessages();
            }
        }

        private void UpdateStatusLine()
        {
            connectionStatusLabel.Text = connection == null ? ConnectionState.Disconnected.ToString() : connection.State.ToString();
        }

        #region Grids

        /// <summary>
        /// The GridController instances are not kept here. Without a connection, each view is
        /// cleared of both its items and its columns.
        /// </summary>
        private void InitGrids()
        {
            if (connection != null)
            {
                new GridController(ordersListView, connection, TopicType.Order);
                new GridController(positionsListView, connection, TopicType.Position);
                new GridController(executionsListView, connection, TopicType.Execution);
                new GridController(accountsListView, connection, TopicType.Account);
                new GridController(messagesListView, connection, TopicType.Message);
            }
            else
            {
                ordersListView.Clear();
                positionsListView.Clear();
                executionsListView.Clear();
                accountsListView.Clear();
                messagesListView.Clear();
            }
        }

        #endregion

        #region Cancel/Modify Orders

        private void cancelOrderMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // One CancelOrder call is made per active selected order, with each result
                // reported to OnOrderOperationCompleted. An exception stops the loop, but cancels
                // already issued stay issued.
                foreach (var item in OrdersToCancel)
                {
                    connection.Plugin.CancelOrder(item, OnOrderOperationCompleted);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void modifyOrderMenuItem_Click(object sender, EventArgs e)
        {
            var orderData = OrderToModify;
            // Null means the selection is not exactly one row holding a Working record.
            if (orderData == null)
            {
                MessageBox.Show("Order is not in modifiable state.");
                return;
            }
            ShowOrderTicketWindow(orderData);
        }

        private void multilegOrderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowMultilegOrderTicketWindow();
        }

        private void OnOrderOperationCompleted(ApplicationSideRecordData orderData, string error)
        {
            // Success is silent; only a non-empty error string is shown.
            if (!string.IsNullOrEmpty(error))
            {
                MessageBox.Show(error);
            }
        }

        /// <summary>
        /// The New Order menu passes no record, while Modify passes the selected Working record.
        /// </summary>
        private void ShowOrderTicketWindow(ApplicationSideRecordData orderData = null)
        {
            var form = new OrderTicketWindow { OrderData = orderData, Connection = connection };
            form.Show(this);
        }

        private void ShowMultilegOrderTicketWindow()
        {
            var form = new MultilegOrderTicketWindow { Connection = connection };
            form.Show(this);
        }

        #endregion

        private void ordersContextMenu_Opened(object sender, EventArgs e)
        {
            // Both items are evaluated against the current selection each time the menu opens.
            modifyOrderMenuItem.Enabled = OrderToModify != null;
            cancelOrderMenuItem.Enabled = OrdersToCancel.Count > 0;
        }

        #endregion

        private ApplicationSideRecordData OrderToModify
        {
            get
            {
                if (ordersListView.SelectedItems.Count != 1)
                {
                    return null;
                }
                var orderData = ordersListView.SelectedItems[0].Tag as ApplicationSideRecordData;
                if (orderData == null)
                {
                    return null;
                }
                // This is an unboxing cast, so it throws if the record's state value is not an
                // OrderState or its underlying type.
                var orderState = (OrderState)orderData["state"];
                return orderState == OrderState.Working ? orderData : null;
            }
        }

        private List<ApplicationSideRecordData> OrdersToCancel
        {
            get
            {
                // Rows whose tag is not a record, or whose state is not Working, are dropped. For
                // example, two active orders plus one filled order selected gives a list of two.
                return ordersListView.SelectedItems
                    .Cast<ListViewItem>().Select(item => item.Tag as ApplicationSideRecordData)
                    .Where(orderData => orderData != null && (OrderState)orderData["state"] == OrderState.Working)
                    .ToList();
            }
        }
    }
}
