// Stand-in for com.omnesys.rapi's Constants: the codes REngine and the plug-in exchange.
namespace com.omnesys.rapi
{
    public static class Constants
    {
        public const int ALERT_LOGIN_COMPLETE = 1;
        public const int ALERT_LOGIN_FAILED = 2;

        /// <summary>Market data subscription flags, combined with |.</summary>
        public const int MD_BEST = 1, MD_PRINTS = 2, MD_QUOTES = 4;

        public const string BUY_SELL_TYPE_BUY = "B";
        public const string BUY_SELL_TYPE_SELL = "S";

        public const string ORDER_TYPE_MARKET = "MKT";
        public const string ORDER_TYPE_LIMIT = "LMT";
        public const string ORDER_TYPE_STOP_MARKET = "STP MKT";
        public const string ORDER_TYPE_STOP_LIMIT = "STP LMT";

        public const string ORDER_DURATION_DAY = "DAY";
        public const string ORDER_DURATION_FOK = "FOK";
        public const string ORDER_DURATION_GTC = "GTC";
        public const string ORDER_DURATION_IOC = "IOC";

        public const string ORDER_ENTRY_TYPE_MANUAL = "manual";

        public const string LINE_STATUS_OPEN = "open";
        public const string LINE_STATUS_OPEN_PENDING = "open pending";
        public const string LINE_STATUS_SENT_TO_ORM = "sent to orm";
        public const string LINE_STATUS_ORM_RELEASE_PENDING = "orm release pending";
        public const string LINE_STATUS_ORM_ORDER_RELEASED = "orm order released";
        public const string LINE_STATUS_ORDER_SENT_TO_EXCH = "order sent to exch";
        public const string LINE_STATUS_ORDER_RCVD_BY_EXCH_GWAY = "order received by exch gateway";
        public const string LINE_STATUS_ORDER_RECEIVED = "order received";
        public const string LINE_STATUS_PARTIAL = "partial";
        public const string LINE_STATUS_MODIFY_PENDING = "modify pending";
        public const string LINE_STATUS_MODIFY_SENT_TO_EXCH = "modify sent to exch";
        public const string LINE_STATUS_MODIFY_RCVD_BY_EXCH_GWAY = "modify received by exch gateway";
        public const string LINE_STATUS_MODIFY_RECEIVED = "modify received";
        public const string LINE_STATUS_MODIFY_FAILED = "modify failed";
        public const string LINE_STATUS_MOD_TRIGGER_PENDING = "modified, trigger pending";
        public const string LINE_STATUS_CANCEL_PENDING = "cancel pending";
        public const string LINE_STATUS_CANCEL_SENT_TO_EXCH = "cancel sent to exch";
        public const string LINE_STATUS_CANCEL_RCVD_BY_EXCH_GWAY = "cancel received by exch gateway";
        public const string LINE_STATUS_CANCEL_RECEIVED = "cancel received";
        public const string LINE_STATUS_CANCEL_FAILED = "cancel failed";
        public const string LINE_STATUS_COMPLETE = "complete";

        public const string COMPLETION_REASON_FILL = "fill";
        public const string COMPLETION_REASON_PFBC = "partially filled, balance cancelled";
        public const string COMPLETION_REASON_CANCEL = "cancel";
        public const string COMPLETION_REASON_REJECT = "reject";
        public const string COMPLETION_REASON_FAILURE = "failure";
    }
}
