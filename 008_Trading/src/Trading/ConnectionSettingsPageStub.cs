/*
 * Minimal connection settings page: a Windows Forms form that returns itself as its Form and
 * accepts every OnApply by returning true. It only stores and returns the ConnectionSettings
 * assigned to Data, without checking them.
 */
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;

namespace Trading
{
    class ConnectionSettingsPageStub : Form, MiroZa.quaviRel.Trading.IConnectionSettingsPage
    {
        ConnectionSettings m_settings;
		public ConnectionSettingsPageStub()
        {
        }
        public virtual Form Form
        {
            get
            {
                return this;
            }
        }
        public virtual bool OnApply()
        {
            return true;
        }
        public virtual ConnectionSettings Data
        {
            get
            {
                return m_settings;
            }
            set
            {
                m_settings = value;
            }
        }
    }
}
