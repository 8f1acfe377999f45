/*
 * Shows a plug-in settings page as a modal dialog, with the page's own form embedded as a
 * borderless child above an OK/Cancel strip. OK asks the page to apply; only if OnApply returns
 * true does it run the onClose hook, set DialogResult to OK and close. Cancel, or closing the
 * window, leaves the Cancel result that the constructor set. The two subclasses seed the page's
 * Data from a string and copy it back in onClose, so Value() returns the edited value after OK and
 * the starting value otherwise.
 */
using System;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;


namespace ManagedPluginHost
{
    #region PropertyPageHost
    public partial class PropertyPageHost : Form
    {
        #region Construction
        /// <summary>
        /// If building the layout throws, the finally block disposes the half-built form before the
        /// exception propagates.
        /// </summary>
        public PropertyPageHost(ISettingsPage propertyPage)
        {
            m_propertyPage = propertyPage;
            bool success = false;
            try
            {
                createLayout();
                initHostForm();
                DialogResult = DialogResult.Cancel;
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
        #endregion

        #region Protected members
        protected ISettingsPage propertyPage()
        {
            return m_propertyPage;
        }

        virtual protected void onClose() { }

        #endregion

        #region Private members

        private void initHostForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
        }

        private void createLayout()
        {
            Form page = m_propertyPage.Form;
            // A Form can only be added to another control's collection once TopLevel is false.
            page.TopLevel = false;
            page.FormBorderStyle = FormBorderStyle.None;
            page.Dock = DockStyle.Fill;

            m_propertyPagePanel = new Panel { Dock = DockStyle.Fill };
            m_propertyPagePanel.Controls.Add(page);

            var okButton = new Button { Text = "OK", Anchor = AnchorStyles.Top | AnchorStyles.Right };
            var cancelButton = new Button { Text = "Cancel", Anchor = AnchorStyles.Top | AnchorStyles.Right };
            m_buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = okButton.Height + 16 };
            // The button positions come from the panel's width before docking resizes it; the
            // Top|Right anchors keep each button's gap to the right edge afterwards.
            cancelButton.Location = new System.Drawing.Point(m_buttonPanel.Width - cancelButton.Width - 8, 8);
            okButton.Location = new System.Drawing.Point(cancelButton.Left - okButton.Width - 8, 8);
            okButton.Click += onOkButtonClicked;
            cancelButton.Click += onCancelButtonClicked;
            m_buttonPanel.Controls.Add(okButton);
            m_buttonPanel.Controls.Add(cancelButton);

            // For a 300x200 page and 23-pixel buttons, the strip is 39 high and the client area is
            // 300x239.
            ClientSize = new System.Drawing.Size(page.Width, page.Height + m_buttonPanel.Height);
            // Adding the Fill panel before the Bottom panel makes docking place the button strip
            // first, leaving the rest of the area to the page.
            Controls.Add(m_propertyPagePanel);
            Controls.Add(m_buttonPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Text = page.Text;
            page.Show();
            // Mono's ShowDialog disables every other open form, the page embedded here among them.
            Shown += (sender, e) => page.Enabled = true;
        }

        private void onOkButtonClicked(object sender, EventArgs e)
        {
            // A false result keeps the dialog open and nothing is copied back.
            if (m_propertyPage.OnApply())
            {
                onClose();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void onCancelButtonClicked(object sender, EventArgs e)
        {
            Close();
        }

        private ISettingsPage m_propertyPage;
        private System.Windows.Forms.Panel m_propertyPagePanel;
        private System.Windows.Forms.Panel m_buttonPanel;

        #endregion
    }
    #endregion

    #region ConnectionSettingsPropertyPageHost
    public class ConnectionSettingsPropertyPageHost : PropertyPageHost
    {
        internal ConnectionSettingsPropertyPageHost(IConnectionSettingsPage page, Trading.PluginDataConverter converter, string connectionString)
            : base(page)
        {
            m_stateHolder = page;
            m_converter = converter;
            m_value = connectionString;
            // The page's Data is seeded only after the base constructor has embedded the page;
            // onClose converts the edited data back into a connection string.
            page.Data = converter.ConvertConnectionData(connectionString);
        }

        protected override void onClose()
        {
            m_value = m_converter.ConvertConnectionData(m_stateHolder.Data);
        }

        public string Value()
        {
            return m_value;
        }

        private string m_value;
        private IConnectionSettingsPage m_stateHolder;
        private Trading.PluginDataConverter m_converter;
    }
    #endregion

    #region SymbolLookupPropertyPageHost
    public class SymbolLookupPropertyPageHost : PropertyPageHost
    {
        public SymbolLookupPropertyPageHost(ISymbolLookupPage page, string symbol)
            : base(page)
        {
            m_stateHolder = page;
            m_value = symbol;
            page.Data = symbol;
        }

        protected override void onClose()
        {
            m_value = m_stateHolder.Data;
        }

        public string Value()
        {
            return m_value;
        }

        private string m_value;
        private ISymbolLookupPage m_stateHolder;
    }
    #endregion
}
