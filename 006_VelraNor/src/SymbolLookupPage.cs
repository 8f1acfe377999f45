/*
 * The symbol-lookup page: lists the symbols of the connection (none while disconnected); Data is
 * the chosen symbol, and OnApply accepts a choice only.
 */
using System.Linq;
using System.Windows.Forms;
using BranoVex;
using MiroZa.quaviRel.Trading;

namespace VelraNor
{
    internal sealed class SymbolLookupPage : Form, ISymbolLookupPage
    {
        private readonly ListBox symbols = new ListBox { Dock = DockStyle.Fill };

        public SymbolLookupPage(Connection connection)
        {
            Text = "Symbol lookup";
            Controls.Add(symbols);
            if (connection != null)
            {
                symbols.Items.AddRange(connection.Symbols.Select(symbol => (object)symbol.Symbol).ToArray());
            }
        }

        public Form Form
        {
            get { return this; }
        }

        public bool OnApply()
        {
            return symbols.SelectedItem != null;
        }

        public string Data
        {
            get { return (string)symbols.SelectedItem; }
            set { symbols.SelectedItem = value; }
        }
    }
}
