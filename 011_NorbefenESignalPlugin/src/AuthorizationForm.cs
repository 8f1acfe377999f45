/*
 * The connection-settings page. "Sign in" opens SigninForm on the broker's sign-in page, which
 * shows an out-of-band code; the user enters that code here, and OnApply trades it for an access
 * token through AuthorizationController. The token becomes the NorbefenConnectionSettings that
 * Connect later checks.
 */
using System;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using Norbefen.ESignal.Plugin.Extensions;
using Norbefen.ESignal.Plugin.Models;
using Norbefen.ESignal.Plugin.Views;

namespace Norbefen.ESignal.Plugin
{
    public class AuthorizationForm : Form, IConnectionSettingsPage
    {
        /// <summary>
        /// Stays null until Data receives a NorbefenConnectionSettings or OnApply builds one.
        /// </summary>
        private NorbefenConnectionSettings settings;
        private Button signinButton;
        private TextBox codeTextBox;
        private Label statusLabel;

        public AuthorizationForm()
        {
            InitializeComponent();
        }

        #region IConnectionSettingsPage

        public ConnectionSettings Data
        {
            get
            {
                return settings;
            }
            set
            {
                // The as cast turns settings of any other type into null, which showStatus reports
                // as not authorized.
                settings = value as NorbefenConnectionSettings;
                showStatus();
            }
        }

        public Form Form
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Returns true when a new code is traded for a token, or when the field is empty and the
        /// current settings already carry an access token; false keeps the page from being applied.
        /// </summary>
        public bool OnApply()
        {
            string authCode = codeTextBox.Text.Trim();
            if (String.IsNullOrEmpty(authCode))
            {
                // nothing entered: keep the current authorization, if any
                return settings != null && !String.IsNullOrEmpty(settings.AccessToken);
            }

            NorbefenAccessToken accessToken = AuthorizationController.GetAccessToken(authCode);
            // A null token means the exchange failed; the current settings stay as they were.
            if (accessToken == null)
            {
                statusLabel.Text = "The code was not accepted. Sign in again and enter the new code.";
                return false;
            }

            settings = new NorbefenConnectionSettings(authCode, accessToken);
            // Clearing the field makes a later apply with no new code keep this token instead of
            // trading the used code again.
            codeTextBox.Text = String.Empty;
            showStatus();
            return true;
        }

        #endregion

        private void signinButton_Click(object sender, EventArgs e)
        {
            // Show rather than ShowDialog, so this page stays usable while the sign-in page is
            // open.
            new SigninForm().Show(this);
        }

        private void showStatus()
        {
            // Expiry is IssuedAt plus ExpiresIn seconds; issued at 10:00 with ExpiresIn 3600 shows
            // 11:00.
            statusLabel.Text = (settings == null || String.IsNullOrEmpty(settings.AccessToken))
                ? "Not authorized."
                : "Authorized until " + settings.IssuedAt.AddSeconds(settings.ExpiresIn) + ".";
        }

        private void InitializeComponent()
        {
            Label hintLabel = new Label();
            this.signinButton = new Button();
            this.codeTextBox = new TextBox();
            this.statusLabel = new Label();
            this.SuspendLayout();

            hintLabel.Location = new System.Drawing.Point(12, 12);
            hintLabel.Size = new System.Drawing.Size(420, 30);
            hintLabel.Text = "Sign in to Norbefen Brokerage, then enter the code shown on the sign-in page and apply.";

            this.signinButton.Location = new System.Drawing.Point(12, 48);
            this.signinButton.Size = new System.Drawing.Size(100, 23);
            this.signinButton.Text = "Sign in";
            this.signinButton.Click += new EventHandler(this.signinButton_Click);

            this.codeTextBox.Location = new System.Drawing.Point(122, 49);
            this.codeTextBox.Size = new System.Drawing.Size(310, 20);

            this.statusLabel.Location = new System.Drawing.Point(12, 82);
            this.statusLabel.Size = new System.Drawing.Size(420, 30);
            this.statusLabel.Text = "Not authorized.";

            this.ClientSize = new System.Drawing.Size(444, 120);
            this.Controls.Add(hintLabel);
            this.Controls.Add(this.signinButton);
            this.Controls.Add(this.codeTextBox);
            this.Controls.Add(this.statusLabel);
            this.Name = "AuthorizationForm";
            this.Text = "Norbefen Brokerage Authorization";
            this.ResumeLayout(false);
        }
    }
}
