/*
 * Value type holding the inputs to OrdersStorage.PlaceOrder. BuySell turns the Buy flag into the
 * table's "B" or "S" code.
 */
namespace BranoVex
{
    public struct PlaceOrderArgs
    {
        public Operations.IOperationResultListener OperationResultListener { get; set; }

        public string Symbol { get; set; }

        public OrderType OrderType { get; set; }

        public bool Buy { get; set; }

        public bool Open { get; set; }

        public int Quantity { get; set; }

        public double? Price { get; set; }

        public OrderTIF OrderTIF { get; set; }

        public string PositionId { get; set; }

        public string BuySell
        {
            get { return Buy ? "B" : "S"; }
        }
    }
}
