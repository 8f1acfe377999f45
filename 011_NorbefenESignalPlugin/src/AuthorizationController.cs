/*
 * Exchanges an authorization code for an access token. It posts the code as a form field to a
 * fixed endpoint using HTTP Basic client credentials, then parses the JSON-like reply by hand into
 * a NorbefenAccessToken. An empty code, a null reply, or any failure while sending or parsing
 * yields null, so callers must check the result.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using System.Net;
using System.Collections.Specialized;

using Norbefen.ESignal.Plugin.Common;
using Norbefen.ESignal.Plugin.Models;


namespace Norbefen.ESignal.Plugin
{
    public class AuthorizationController
    {
        public static NorbefenAccessToken GetAccessToken(string authCode)
        {
            NorbefenAccessToken accessToken = null;

            string url = NorbefenApplicationConstants.BASE_URI + NorbefenApplicationConstants.URI_GET_ACCESS_CODE;

            // A null or empty code returns null before any request is made.
            if (String.IsNullOrEmpty(authCode))
            {
                return accessToken;
            }

            using (WebClient wc = new WebClient())
            {
                try
                {
                    // Encode(clientId:clientSecret)
                    string cymebexClientIdSecret = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("CLIENT_ID" + ":" + "CLIENT_SECRET"));

                    wc.Headers.Add(HttpRequestHeader.Accept, "application/json");
                    wc.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
                    wc.Headers.Add(HttpRequestHeader.Authorization, cymebexClientIdSecret);

                    NameValueCollection data = new NameValueCollection();
                    data.Add("code", authCode);

                    // UploadValues sends the collection URL-encoded as the POST body and returns
                    // the raw reply bytes.
                    byte[] response = wc.UploadValues(url, "POST", data);
                    if (response == null)
                    {
                        return null;
                    }

                    string saveAccessToken = Encoding.UTF8.GetString(response);
                    char[] charsToTrim = { '\"', '{', '}' };

                    // Trim strips quotes and braces only at the two ends of the body, so the
                    // remaining inner quotes are stripped per key and value below.
                    saveAccessToken = saveAccessToken.Trim(charsToTrim);
                    // Each match takes the text up to the first colon as the key, and a quoted
                    // value or text up to the next comma as the value. For example,
                    // access_token":"abc","expires_in":3600 gives access_token=abc and
                    // expires_in=3600. A duplicate key makes ToDictionary throw, which ends in
                    // null.
                    var dictionary = Regex
                                        .Matches(saveAccessToken, @"\s*(.*?)\s*:\s*(""[^""]*""|.*?)\s*(,|$)")
                                        .OfType<Match>()
                                        .ToDictionary(
                                        m => m.Groups[1].Value.Trim(charsToTrim),
                                        m => m.Groups[2].Value.Trim(charsToTrim)
                                        );

                    accessToken = new NorbefenAccessToken();
                    // A missing key, or a value that Convert.ToInt32 or Convert.ToDateTime cannot
                    // read, throws here and is caught below. Convert.ToDateTime reads dates in the
                    // current culture.
                    accessToken.AccessToken = dictionary["access_token"];
                    accessToken.ExpiresIn = Convert.ToInt32(dictionary["expires_in"]);
                    accessToken.IssuedAt = Convert.ToDateTime(dictionary["issued_at"]);
                    accessToken.Scope = dictionary["scope"];
                    accessToken.Status = dictionary["status"];
                }
                catch (Exception)
                {
                    // Every exception, including network errors, is swallowed, and the caller sees
                    // only null.
                    return null;
                }
            }

            return accessToken;
        }
    }
}
