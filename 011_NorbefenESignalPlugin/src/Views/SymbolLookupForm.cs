/*
 * The symbol-lookup page handed to the host. It only shows a notice that search isn't supported
 * and stores no settings: Data returns null and ignores writes. Form returns the page itself, and
 * OnApply always accepts.
 */
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;

namespace Norbefen.ESignal.Plugin.Views
{
    public partial class SymbolLookupForm : Form, ISymbolLookupPage
    {
        public SymbolLookupForm()
        {
            InitializeComponent();
        }

        public string Data
        {
            get
            {
                return null;
            }
            set
            {
                // nothing to do, there are no user settings for us
            }
        }

        public Form Form
        {
            get
            {
                return this;
            }
        }

        public bool OnApply()
        {
            return true;
        }
    }
}
