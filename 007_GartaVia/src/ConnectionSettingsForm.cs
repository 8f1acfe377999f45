/*
 * AddRow fills a two-column table, label then box, so each label sits beside its field. The Data
 * setter copies a settings object into the boxes. OnApply builds a new object from the boxes and
 * replaces the stored one only if it validates, so Data returns the last valid or loaded settings.
 */
using MiroZa.quaviRel.Trading;
using System.Windows.Forms;

namespace GartaVia
{
    /// <summary>
    /// The connection-settings page: login, password, server and port. OnApply keeps the values
    /// only when they are valid.
    /// </summary>
    sealed class ConnectionSettingsForm : Form, IConnectionSettingsPage
    {
        readonly TextBox m_login = new TextBox();
        readonly TextBox m_password = new TextBox { UseSystemPasswordChar = true };
        readonly TextBox m_server = new TextBox();
        readonly TextBox m_port = new TextBox();
        /// <summary>
        /// This is what Data returns: an empty object until the Data setter or a successful OnApply
        /// replaces it.
        /// </summary>
        ConnectionSettings m_settings = new ConnectionSettings();

        public ConnectionSettingsForm()
        {
            Text = "Connection settings";
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            AddRow(table, "Login", m_login);
            AddRow(table, "Password", m_password);
            AddRow(table, "Server", m_server);
            AddRow(table, "Port", m_port);
            Controls.Add(table);
        }

        static void AddRow(TableLayoutPanel table, string label, TextBox box)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true });
            box.Dock = DockStyle.Fill;
            table.Controls.Add(box);
        }

        public Form Form
        {
            get { return this; }
        }

        public MiroZa.quaviRel.Trading.ConnectionSettings Data
        {
            get { return m_settings; }
            set
            {
                // A null value, or one of another settings type, is replaced by an empty object,
                // so the boxes are cleared.
                m_settings = value as ConnectionSettings ?? new ConnectionSettings();
                m_login.Text = m_settings.Login;
                m_password.Text = m_settings.Password;
                m_server.Text = m_settings.Server;
                // A port of 0 or less is shown as an empty box.
                m_port.Text = m_settings.Port > 0 ? m_settings.Port.ToString() : string.Empty;
            }
        }

        public bool OnApply()
        {
            int port;
            // Text that is not an integer leaves port at 0, which IsValid refuses; "70000" parses
            // but is above 65535, so it is refused too.
            int.TryParse(m_port.Text, out port);
            var settings = new ConnectionSettings
            {
                Login = m_login.Text,
                Password = m_password.Text,
                Server = m_server.Text,
                Port = port
            };
            if (!settings.IsValid)
                return false;

            // When validation fails, control returns before this line, so the previous settings
            // stay in place.
            m_settings = settings;
            return true;
        }
    }
}
