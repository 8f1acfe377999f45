/*
 * The connection-settings page: login, password, and the connection chosen from ConnectionsStorage.
 * Data reads the controls into this plug-in's ConnectionSettings and writes them back; OnApply
 * accepts only complete settings.
 */
using System.Linq;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;

namespace VelraNor.ConnectionSettingsWindows
{
    internal sealed class ConnectionSettingsPage : Form, IConnectionSettingsPage
    {
        private readonly TextBox login = new TextBox { Left = 100, Top = 10, Width = 160 };
        private readonly TextBox password = new TextBox { Left = 100, Top = 40, Width = 160, UseSystemPasswordChar = true };
        /// <summary>
        /// DropDownList lets the user pick only a listed connection name, so SelectedItem is one of
        /// the names or null.
        /// </summary>
        private readonly ComboBox connection = new ComboBox { Left = 100, Top = 70, Width = 160, DropDownStyle = ComboBoxStyle.DropDownList };

        public ConnectionSettingsPage()
        {
            Text = "Connection settings";
            Controls.Add(new Label { Text = "Login", Left = 10, Top = 13, Width = 85 });
            Controls.Add(new Label { Text = "Password", Left = 10, Top = 43, Width = 85 });
            Controls.Add(new Label { Text = "Connection", Left = 10, Top = 73, Width = 85 });
            Controls.AddRange(new Control[] { login, password, connection });
            // Names are read from ConnectionsStorage once, when the page is built.
            connection.Items.AddRange(ConnectionsStorage.Connections.Select(description => (object)description.Name).ToArray());
            // With no connections nothing is selected, and Data then carries a null
            // CurrentConnection.
            if (connection.Items.Count > 0)
            {
                connection.SelectedIndex = 0;
            }
        }

        public Form Form
        {
            get { return this; }
        }

        public bool OnApply()
        {
            // Validity is decided on a fresh object built by the Data getter; OnApply stores
            // nothing.
            return ((ConnectionSettings)Data).IsValid;
        }

        public MiroZa.quaviRel.Trading.ConnectionSettings Data
        {
            get
            {
                // Each read returns a new object built from the controls' current values.
                return new ConnectionSettings
                       {
                           Login = login.Text,
                           Password = password.Text,
                           CurrentConnection = (string)connection.SelectedItem
                       };
            }
            set
            {
                // A value of another settings type, or null, leaves the controls as they are.
                var settings = value as ConnectionSettings;
                if (settings == null)
                {
                    return;
                }

                login.Text = settings.Login;
                password.Text = settings.Password;
                // The saved connection is selected only if it is still listed. The null-coalescing
                // gives Contains a string, and an unknown name keeps the current selection.
                if (connection.Items.Contains(settings.CurrentConnection ?? string.Empty))
                {
                    connection.SelectedItem = settings.CurrentConnection;
                }
            }
        }
    }
}
