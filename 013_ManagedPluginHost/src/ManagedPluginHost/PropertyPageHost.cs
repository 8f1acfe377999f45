using System;
using System.Windows.Forms;


namespace ManagedPluginHost
{
    #region PropertyPageHost
    public partial class PropertyPageHost : Form
    {
        #region Construction
        unsafe public PropertyPageHost(IPropertyPage* propertyPage)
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
        unsafe protected IPropertyPage* propertyPage()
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

        private void onCancelButtonClicked(object sender, EventArgs e)
        {
            Close();
        }

        unsafe private IPropertyPage* m_propertyPage;
        private System.Windows.Forms.Panel m_propertyPagePanel;
        private System.Windows.Forms.Panel m_buttonPanel;

        #endregion
    }
    #endregion

    #region ConnectionSettingsPropertyPageHost
    public class ConnectionSettingsPropertyPageHost : PropertyPageHost
    {
        public string Value()
        {
            return m_value;
        }

        private string m_value;
        unsafe private ConnectionPP* m_stateHolder;
    }
    #endregion

    #region SymbolLookupPropertyPageHost
    public class SymbolLookupPropertyPageHost : PropertyPageHost
    {
        public string Value()
        {
            return m_value;
        }

        private string m_value;
        unsafe private SymbolSelectPP* m_stateHolder;
    }
    #endregion
}
