/*
 * Minimal symbol lookup page: a Windows Forms form that serves as its own Form and always accepts
 * OnApply. It keeps whatever string is assigned to Data without checking it.
 */
using System.Windows.Forms;

namespace Trading
{
    class SymbolLookupPageStub : Form, MiroZa.quaviRel.Trading.ISymbolLookupPage
    {
		string m_data;
        public SymbolLookupPageStub()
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
        public virtual string Data
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }
    }
}
