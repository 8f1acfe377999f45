/*
 * Holds the token fields that GetAccessToken parses from the token endpoint's reply.
 */
using System;


namespace Norbefen.ESignal.Plugin.Models
{
    public class NorbefenAccessToken
    {
        #region Properties

        public string AccessToken { get; set; }

        public string Scope { get; set; }

        public DateTime IssuedAt { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// It is filled through Convert.ToInt32, so only int-range values arrive here.
        /// </summary>
        public Int64 ExpiresIn { get; set; }
        
        #endregion
    }
}
