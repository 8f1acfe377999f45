using System;
using System.Windows.Forms;

namespace TradingAPITestRunner
{
    /// <summary>
    /// Lists the event log messages of the plug-in host. Closing it by hand only hides it, since
    /// the Account Manager and the main window keep writing to it.
    /// </summary>
    public partial class EventLogWindow : Form
    {
        public EventLogWindow()
        {
            InitializeComponent();
        }

        public void AddEventMessage(string message)
        {
            eventsListBox.Items.Add(string.Format("{0:HH:mm:ss} {1}", DateTime.Now, message));
            eventsListBox.TopIndex = eventsListBox.Items.Count - 1;
        }

        private void EventLogWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing)
            {
                return;
            }
            e.Cancel = true;
            Hide();
        }
    }
}
