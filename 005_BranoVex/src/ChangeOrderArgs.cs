/*
 * Parameters for changing an order: the new price, the quantity, and a listener for the result.
 */
using BranoVex.Operations;

namespace BranoVex
{
    public class ChangeOrderArgs
    {
        public IOperationResultListener OperationResultListener { get; set; }
        public double NewPrice { get; set; }
        public int Quantity { get; set; }
    }
}
