/*
 * Builds an authorization URL from the configured sign-in address plus query pairs (client id,
 * scopes, a random state, oob and offline flags) and loads it into the embedded browser as soon as
 * the form is constructed; the close button disposes the form.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Norbefen.ESignal.Plugin.Views
{
    public partial class SigninForm : Form
    {

        // Properties/Settings SigninUri, by default https://brokerage.example/oauth/authorize?
        private static String AUTHENTICATION_FORM_URI { get { return Properties.Settings.Default.SigninUri; } }
        /// <summary>
        /// Query parameter names; the configured URI must already end in "?" or "&amp;", because
        /// nothing is inserted before the first pair.
        /// </summary>
        private static String CLIENT_ID_KEY = "client_id";
        private static String SCOPE_KEY = "scope";
        private static String STATE_KEY = "state";
        private static String OOB_KEY = "oob";
        private static String OFFLINE_KEY = "offline";

        public SigninForm()
        {
            this.InitializeComponent();
            // "N" formats the Guid as 32 hex digits without hyphens, and only the first 16 are
            // kept.
            String state = Guid.NewGuid().ToString("N").Substring(0, 16);
            StringBuilder sb = new StringBuilder();
            sb.Append(SigninForm.AUTHENTICATION_FORM_URI);
            sb.Append(SigninForm.CLIENT_ID_KEY).Append("=").Append("YOUR_CLIENT_ID").Append("&");
            sb.Append(SigninForm.SCOPE_KEY).Append("=").Append("read,write,trade,market,stream").Append("&");
            sb.Append(SigninForm.STATE_KEY).Append("=").Append(state).Append("&");
            sb.Append(SigninForm.OOB_KEY).Append("=").Append("1").Append("&");
            // The last pair has no trailing "&".
            sb.Append(SigninForm.OFFLINE_KEY).Append("=").Append("1");
            String authenticationFormURI = sb.ToString();
            this.webBrowserControl.Navigate(new Uri(authenticationFormURI));
        }
        
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            this.Dispose(true);
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null and only the base
            // disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
