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
            // An entry of several lines (a record and its fields) is listed line by line.
            eventsListBox.BeginUpdate();
            foreach (string line in string.Format("{0:HH:mm:ss} {1}", DateTime.Now, message).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                eventsListBox.Items.Add(line);
                eventsListBox.HorizontalExtent = Math.Max(eventsListBox.HorizontalExtent, TextRenderer.MeasureText(line, eventsListBox.Font).Width);
            }
            eventsListBox.EndUpdate();
            eventsListBox.TopIndex = eventsListBox.Items.Count - 1;
        }

        // The list draws its lines itself: Mono's ListBox, drawing them, measures every line at each
        // change, which a plug-in's steady records make slower with each entry.
        private void EventsListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
                TextRenderer.DrawText(e.Graphics, (string)eventsListBox.Items[e.Index], e.Font, e.Bounds, e.ForeColor, TextFormatFlags.NoPrefix);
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
