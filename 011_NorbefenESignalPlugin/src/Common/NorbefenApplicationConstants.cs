/*
 * Holds the fixed values the plugin uses to reach the broker's REST service: the app credentials
 * and scope for the token request, the Basic authorization scheme, content-type and accept
 * headers, HTTP verb names, a refresh interval and the endpoint paths. Only BASE_URI is read at
 * run time, from the application settings, so the host can change without a rebuild. Every other
 * member is a compile-time constant.
 */
namespace Norbefen.ESignal.Plugin.Common
{
    public static class NorbefenApplicationConstants
    {
        // Properties/Settings BaseUri, by default https://api.norbefen.com/
        public static string BASE_URI { get { return Properties.Settings.Default.BaseUri; } }
        public const string ESIGNAL_APP_USERNAME = "YOUR_CLIENT_ID";
        public const string ESIGNAL_APP_PASSWORD = "YOUR_CLIENT_SECRET";
        public const string HEADER_AUTHORIZATION_BASIC = "Basic";
        public const string ESIGNAL_APP_ID = @"YOUR_CLIENT_ID";
        /// <summary>
        /// The scope is one comma-separated string, sent as is.
        /// </summary>
        public const string ESIGNAL_APP_SCOPE = @"read,write,trade,market,stream";
        public const string CONTENT_TYPE_WWW_FORM = @"application/x-www-form-urlencoded";
        public const string HEADER_ACCEPT_JSON = @"application/json";
        public const string HEADER_ACCEPT_XML = @"application/xml";
        public const string HTTP_METHOD_GET = @"GET";
        public const string HTTP_METHOD_POST = @"POST";
        public const string HTTP_METHOD_DELETE = @"DELETE";
        public const string HTTP_METHOD_PUT = @"PUT";
        public const int AUTO_REFRESH_INTERVAL = 1500;
        /// <summary>
        /// The grant_type query parameter is built into the path, so this constant serves only the
        /// authorization-code exchange.
        /// </summary>
        public const string URI_GET_ACCESS_CODE = @"v1/oauth/accesstoken?grant_type=authorization_code";
        public const string URI_GET_USER_PROFILE = @"/v1/user/profile";
        public const string URI_GET_USER_ORDERS = @"/v1/user/orders";
        public const string URI_GET_USER_POSITIONS = @"/v1/user/positions";
        public const string URI_GET_USER_BALANCES = @"/v1/user/balances";

        /// <summary>
        /// These order paths hold {account_id} and {id} tokens that must be filled in before a
        /// request is made.
        /// </summary>
        public const string URI_CREATE_ORDER = @"v1/accounts/{account_id}/orders";
        /// <summary>
        /// URI_CHANGE_ORDER and URI_CANCEL_ORDER are the same path, so the HTTP method sent with
        /// the request decides whether it changes or cancels.
        /// </summary>
        public const string URI_CHANGE_ORDER = @"v1/accounts/{account_id}/orders/{id}";
        public const string URI_CANCEL_ORDER = @"v1/accounts/{account_id}/orders/{id}";
        public const string URI_GET_ORDER = @"/v1/accounts/{account_id}/orders/{id}";

        public const string URI_GET_QUOTES = @"/v1/markets/quotes";
    }

}
