/*
 * Search asks for at most 50 contracts whose symbol contains the typed text and remembers the
 * request's ID. The reply arrives through SymbolLookupReceived, is checked against that ID, and
 * its symbols are added to the list on the form's own thread.
 */
using GF.Api;
using GF.Api.Contracts.Lookup;
using GF.Api.Contracts.Lookup.Request;
using GF.Api.Values.Contracts.Lookup;
using MiroZa.quaviRel.Trading;
using System.Linq;
using System.Windows.Forms;

namespace GartaVia
{
    /// <summary>
    /// The symbol-lookup page: searches the broker's contracts whose symbol contains the text and
    /// gives the one chosen as Data. Without a connected client the search finds nothing.
    /// </summary>
    sealed class SymbolLookupForm : Form, ISymbolLookupPage
    {
        readonly IGFClient m_gfClient;
        readonly TextBox m_text = new TextBox { Dock = DockStyle.Fill };
        readonly ListBox m_results = new ListBox { Dock = DockStyle.Fill };
        /// <summary>
        /// Only the latest request's ID is kept, so replies to earlier searches no longer match and
        /// are dropped.
        /// </summary>
        SymbolLookupRequestID? m_request;
        string m_data;

        public SymbolLookupForm(IGFClient gfClient)
        {
            m_gfClient = gfClient;
            Text = "Symbol lookup";
            var search = new Button { Text = "Search", Dock = DockStyle.Right };
            search.Click += delegate { Search(); };
            var top = new Panel { Dock = DockStyle.Top, Height = m_text.PreferredHeight };
            top.Controls.Add(m_text);
            top.Controls.Add(search);
            Controls.Add(m_results);
            Controls.Add(top);

            if (m_gfClient != null)
            {
                m_gfClient.Contracts.Lookup.SymbolLookupReceived += OnSymbolLookupReceived;
                // The handler is removed when the form closes, so a closed form gets no more
                // replies.
                FormClosed += delegate { m_gfClient.Contracts.Lookup.SymbolLookupReceived -= OnSymbolLookupReceived; };
            }
        }

        public Form Form
        {
            get { return this; }
        }

        public string Data
        {
            get { return m_data; }
            set { m_data = m_text.Text = value; }
        }

        public bool OnApply()
        {
            // A selection wins; with none, the previous Data, such as the value set before the
            // page was shown, is kept.
            m_data = m_results.SelectedItem as string ?? m_data;
            return !string.IsNullOrEmpty(m_data);
        }

        void Search()
        {
            m_results.Items.Clear();
            // The list is cleared first, so an empty text or a missing client leaves it empty.
            if (m_gfClient == null || string.IsNullOrEmpty(m_text.Text))
                return;

            var request = new SymbolLookupRequestBuilder()
                .WithResultCount(50)
                .WithSymbol(m_text.Text, TextSearchMode.Contains)
                .Build();
            // Invoke waits while the client's thread sends the request; when the client is not
            // connected nothing is sent, and m_request keeps its previous value.
            m_gfClient.Threading.Invoke(delegate
            {
                if (m_gfClient.Connection.Aggregate.IsConnected)
                    m_request = m_gfClient.Contracts.Lookup.ByCriteria(request);
            });
        }

        void OnSymbolLookupReceived(IGFClient client, SymbolLookupEventArgs e)
        {
            // A null m_request equals no ID, so replies are dropped before any request is made;
            // they are also dropped before the window handle exists, because BeginInvoke needs it.
            if (!m_request.Equals(e.RequestID) || !IsHandleCreated)
                return;

            // The symbols are read on the event's thread, and only the list change moves to the UI
            // thread.
            var symbols = e.Contracts.Select(c => (object)c.Symbol).ToArray();
            BeginInvoke(new MethodInvoker(() => m_results.Items.AddRange(symbols)));
        }
    }
}
