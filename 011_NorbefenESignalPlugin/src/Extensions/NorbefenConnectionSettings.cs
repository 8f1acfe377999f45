/*
 * Stores the authorization code and token fields as connection settings for the trading host. The
 * second constructor copies them from a token returned by AuthorizationController.GetAccessToken.
 */
using System;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using Norbefen.ESignal.Plugin.Models;


namespace Norbefen.ESignal.Plugin.Extensions
{
    public partial class NorbefenConnectionSettings : ConnectionSettings
    {
        #region Properties

        public String AuthCode { get; set; }

        public String AccessToken { get; set; }

        public Int64 ExpiresIn { get; set; }

        public DateTime IssuedAt { get; set; }

        /// <summary>
        /// Neither constructor sets ExpiresAt, so it keeps the default DateTime unless it is
        /// assigned elsewhere.
        /// </summary>
        public DateTime ExpiresAt { get; set; }

        public String Scope { get; set; }

        public String Status { get; set; }

        #endregion

        public NorbefenConnectionSettings()
        {

        }

        /// <summary>
        /// The token must not be null, because each of its members is read; GetAccessToken returns
        /// null on failure.
        /// </summary>
        public NorbefenConnectionSettings(String AuthCode, NorbefenAccessToken cymebexAccessToken)
        {
            this.AuthCode = AuthCode;
            this.AccessToken = cymebexAccessToken.AccessToken;
            this.ExpiresIn = cymebexAccessToken.ExpiresIn;
            this.IssuedAt = cymebexAccessToken.IssuedAt;
            this.Scope = cymebexAccessToken.Scope;
            this.Status = cymebexAccessToken.Status;
        }
    }
}
