/*
 * Holds the broker's string codes and the tables that translate them to and from the platform's
 * order types, actions, states and expiries, plus month letter codes for options. Forward tables
 * are keyed by lowercase broker strings and reverse tables by platform values, so callers
 * lowercase broker text before a lookup. Forward and reverse tables are separate, so a new code
 * must be added to both to convert in both directions.
 */
using System.Collections.Generic;
using MiroZa.quaviRel.Trading;

namespace Norbefen.ESignal.Plugin.Common
{
    public static class TradingConstants
    {
        public const string ACCOUNT_TYPE_CASH = "cash";
        public const string ACCOUNT_TYPE_MARGIN = "margin";
        public const string ACCOUNT_TYPE_PDT = "pdt";
        public const string ORDER_CLASS_EQUITY = "equity";
        public const string ORDER_CLASS_OPTION = "option";
        public const string ORDER_CLASS_MULTI_LEG = "multileg";
        public const string ORDER_CLASS_COMBO = "combo";
        public const string SYMBOL_TYPE_STOCK = "stock";
        public const string SYMBOL_TYPE_OPTION = "option";
        public const string ORDER_TYPE_MARKET = "market";
        public const string ORDER_TYPE_LIMIT = "limit";
        public const string ORDER_TYPE_STOP = "stop";
        public const string ORDER_TYPE_STOP_LIMIT = "stop_limit";
        public const string ORDER_TYPE_CREDIT = "credit";
        public const string ORDER_TYPE_DEBIT = "debit";
        public const string ORDER_TYPE_EVEN = "even";
        public const string ORDER_SIDE_BUY = "buy";
        public const string ORDER_SIDE_BUY_TO_OPEN = "buy_to_open";
        public const string ORDER_SIDE_BUY_TO_COVER = "buy_to_cover";
        public const string ORDER_SIDE_BUY_TO_CLOSE = "buy_to_close";
        public const string ORDER_SIDE_SELL = "sell";
        public const string ORDER_SIDE_SELL_SHORT = "sell_short";
        public const string ORDER_SIDE_SELL_TO_OPEN = "sell_to_open";
        public const string ORDER_SIDE_SELL_TO_CLOSE = "sell_to_close";
        public const string ORDER_STATUS_FILLED = "filled";
        /// <summary>
        /// The value is spelled "canceled" with one l even though the name has two; broker status
        /// text must match the value, not the name.
        /// </summary>
        public const string ORDER_STATUS_CANCELLED = "canceled";
        public const string ORDER_STATUS_REJECTED = "rejected";
        public const string ORDER_STATUS_OPEN = "open";
        public const string ORDER_STATUS_EXPIRED = "expired";
        public const string ORDER_STATUS_PENDING = "pending";
        public const string ORDER_STATUS_PARTIALLY_FILLED = "partially_filled";
        public const string ORDER_STATUS_SUBMITTED = "submitted";
        public const string ORDER_STATUS_FAILED = "failed";
        public const string ORDER_STATUS_WORKING = "working";
        public const string ORDER_STATUS_PLACING = "placing";
        /// <summary>
        /// Request results use uppercase codes, unlike the lowercase order codes.
        /// </summary>
        public const string REQUEST_STATUS_OK = "OK";
        public const string REQUEST_STATUS_FAILED = "FAILED";
        public const string ORDER_DURATION_DAY = "day";
        public const string ORDER_DURATION_GTC = "gtc";
        public const string OPTION_TYPE_PUT = "put";
        public const string OPTION_TYPE_CALL = "call";
        public const string OPTION_TYPE_CODE_PUT = "P";
        public const string OPTION_TYPE_CODE_CALL = "C";
        public const string PARAM_ORDER_CLASS = "class";
        public const string PARAM_ORDER_SYMBOL = "symbol";
        public const string PARAM_ORDER_SYMBOLS = "symbols";
        public const string PARAM_ORDER_DURATION = "duration";
        public const string PARAM_ORDER_SIDE = "side";
        public const string PARAM_ORDER_QUANTITY = "quantity";
        public const string PARAM_ORDER_TYPE = "type";
        public const string PARAM_ORDER_PRICE = "price";
        public const string PARAM_ORDER_STOP = "stop";
        public const string PARAM_ORDER_OPTION_SYMBOL = "option_symbol";



        /// <summary>
        /// Maps broker order types to platform types: market, limit, stop and stop-limit use the
        /// standard types, while credit, debit and even have no standard type and are built from a
        /// name.
        /// </summary>
        public static Dictionary<string, MiroZa.quaviRel.Trading.OrderType> ORDER_TYPES = new Dictionary<string, MiroZa.quaviRel.Trading.OrderType>{
            {ORDER_TYPE_MARKET,new OrderType(StandardOrderType.Market)},
            {ORDER_TYPE_LIMIT,new OrderType(StandardOrderType.Limit)},
            {ORDER_TYPE_STOP,new OrderType(StandardOrderType.Stop)},
            {ORDER_TYPE_STOP_LIMIT,new OrderType(StandardOrderType.StopLimit)},
            {ORDER_TYPE_CREDIT,new OrderType("Credit")},
            {ORDER_TYPE_DEBIT,new OrderType("Debit")},
            {ORDER_TYPE_EVEN,new OrderType("Even")}
        };

        /// <summary>
        /// Covers only the four standard types, so a credit, debit or even order has no broker type
        /// to go back to and the lookup throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<MiroZa.quaviRel.Trading.OrderType, string> ORDER_TYPES_REVERSE = new Dictionary<OrderType, string>{
            {new OrderType(StandardOrderType.Market),ORDER_TYPE_MARKET},
            {new OrderType(StandardOrderType.Limit),ORDER_TYPE_LIMIT},
            {new OrderType(StandardOrderType.Stop),ORDER_TYPE_STOP},
            {new OrderType(StandardOrderType.StopLimit),ORDER_TYPE_STOP_LIMIT}
        };




        /// <summary>
        /// Several broker sides collapse onto one platform action: buy and buy_to_open give Buy,
        /// buy_to_cover and buy_to_close give Cover, sell_short and sell_to_open give Short, and
        /// sell and sell_to_close give Sell. The order class is therefore needed to go back, so
        /// there are two reverse tables.
        /// </summary>
        public static Dictionary<string, OrderAction> ORDER_ACTIONS = new Dictionary<string, OrderAction>{
            {ORDER_SIDE_BUY,OrderAction.Buy},
            {ORDER_SIDE_SELL,OrderAction.Sell},
            {ORDER_SIDE_BUY_TO_COVER,OrderAction.BuyToCover},
            {ORDER_SIDE_SELL_SHORT,OrderAction.SellShort},
            {ORDER_SIDE_BUY_TO_OPEN,OrderAction.Buy},
            {ORDER_SIDE_BUY_TO_CLOSE,OrderAction.BuyToCover},
            {ORDER_SIDE_SELL_TO_OPEN,OrderAction.SellShort},
            {ORDER_SIDE_SELL_TO_CLOSE,OrderAction.Sell}
        };

        /// <summary>
        /// Keys are lowercased platform action names, and this table returns the plain equity
        /// sides.
        /// </summary>
        public static Dictionary<string, string> ORDER_ACTIONS_EQUITY_REVERSE = new Dictionary<string, string>{
            {ORDER_SIDE_BUY,ORDER_SIDE_BUY},
            {ORDER_SIDE_SELL,ORDER_SIDE_SELL},
            {"buytocover",ORDER_SIDE_BUY_TO_COVER},
            {"sellshort",ORDER_SIDE_SELL_SHORT}
        };

        /// <summary>
        /// Same keys as the equity table, but buy gives buy_to_open, sell gives sell_to_close,
        /// buytocover gives buy_to_close and sellshort gives sell_to_open.
        /// </summary>
        public static Dictionary<string, string> ORDER_ACTIONS_OPTION_REVERSE = new Dictionary<string, string>{
            {ORDER_SIDE_BUY,ORDER_SIDE_BUY_TO_OPEN},
            {ORDER_SIDE_SELL,ORDER_SIDE_SELL_TO_CLOSE},
            {"buytocover",ORDER_SIDE_BUY_TO_CLOSE},
            {"sellshort",ORDER_SIDE_SELL_TO_OPEN}
        };


        /// <summary>
        /// Folds each lowercase broker status onto a platform state: expired counts as Cancelled,
        /// failed as Rejected, partially_filled as Filled, placing as PendingSubmit, and open,
        /// working, submitted and pending as Submitted. A status not listed here has no fallback in
        /// the caller.
        /// </summary>
        public static Dictionary<string, OrderState> ORDER_STATES = new Dictionary<string, OrderState>{
            {ORDER_STATUS_FILLED,OrderState.Filled},
            {ORDER_STATUS_CANCELLED,OrderState.Canceled},
            {ORDER_STATUS_EXPIRED,OrderState.Canceled},
            {ORDER_STATUS_REJECTED,OrderState.Rejected},
            {ORDER_STATUS_WORKING,OrderState.Working},
            {ORDER_STATUS_OPEN,OrderState.Working},
            {ORDER_STATUS_SUBMITTED,OrderState.Working},
            {ORDER_STATUS_PENDING,OrderState.Working},
            {ORDER_STATUS_PARTIALLY_FILLED,OrderState.Filled},
            {ORDER_STATUS_PLACING,OrderState.Queue},
            {ORDER_STATUS_FAILED,OrderState.Rejected}
        };


        /// <summary>
        /// Only day and gtc are known, and the caller turns any other duration into day.
        /// </summary>
        public static Dictionary<string, OrderExpiry> ORDER_DURATIONS = new Dictionary<string, OrderExpiry>{
    {ORDER_DURATION_DAY,OrderExpiry.DayOrder},
    {ORDER_DURATION_GTC,OrderExpiry.GoodTillCancel}
};


        /// <summary>
        /// Inverse of ORDER_DURATIONS; any other expiry throws KeyNotFoundException on lookup.
        /// </summary>
        public static Dictionary<OrderExpiry, string> ORDER_DURATIONS_REVERSE = new Dictionary<OrderExpiry, string>{
    {OrderExpiry.DayOrder,ORDER_DURATION_DAY},
    {OrderExpiry.GoodTillCancel,ORDER_DURATION_GTC}
};

        /// <summary>
        /// Call expiry months 1 to 12 map to letters A to L, so March gives C.
        /// </summary>
        public static Dictionary<int, string> OPTION_CALL_MONTH_CODE = new Dictionary<int, string>{
    {1,"A"},
    {2,"B"},
    {3,"C"},
    {4,"D"},
    {5,"E"},
    {6,"F"},
    {7,"G"},
    {8,"H"},
    {9,"I"},
    {10,"J"},
    {11,"K"},
    {12,"L"}
};

        /// <summary>
        /// Inverse of the call table; the two must change together, or a month converted and then
        /// converted back comes out different.
        /// </summary>
        public static Dictionary<string, int> OPTION_CALL_MONTH_CODE_REVERSE = new Dictionary<string, int>{
    {"A",1},
    {"B",2},
    {"C",3},
    {"D",4},
    {"E",5},
    {"F",6},
    {"G",7},
    {"H",8},
    {"I",9},
    {"J",10},
    {"K",11},
    {"L",12}
};

        /// <summary>
        /// Put months use the next twelve letters, M to X, so March gives O and the letter alone
        /// tells a put from a call.
        /// </summary>
        public static Dictionary<int, string> OPTION_PUT_MONTH_CODE = new Dictionary<int, string>{
    {1,"M"},
    {2,"N"},
    {3,"O"},
    {4,"P"},
    {5,"Q"},
    {6,"R"},
    {7,"S"},
    {8,"T"},
    {9,"U"},
    {10,"V"},
    {11,"W"},
    {12,"X"}
};

        /// <summary>
        /// Inverse of the put table; the letters A to L never appear here, so a call letter is not
        /// found.
        /// </summary>
        public static Dictionary<string, int> OPTION_PUT_MONTH_CODE_REVERSE = new Dictionary<string, int>{
    {"M",1},
    {"N",2},
    {"O",3},
    {"P",4},
    {"Q",5},
    {"R",6},
    {"S",7},
    {"T",8},
    {"U",9},
    {"V",10},
    {"W",11},
    {"X",12}
};
    }



}
