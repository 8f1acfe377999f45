// Stand-in for com.omnesys.rapi's order request parameters. Prices left NaN are not sent.
namespace com.omnesys.rapi
{
    public class OrderParams
    {
        public AccountInfo Account;
        public string Exchange, Symbol, BuySellType, OrderType, Duration, EntryType;
        public int Qty;
        public double Price = double.NaN, TriggerPrice = double.NaN;
        public object Context;
    }

    /// <summary>Changes a working order's prices, and its quantity when QtyFlag is set.</summary>
    public class ModifyOrderParams : OrderParams
    {
        public string OrderNum;
        public bool QtyFlag, MinQtyFlag;
    }
}
