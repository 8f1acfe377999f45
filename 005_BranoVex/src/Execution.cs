/*
 * Plain record of one execution: account, side as a Buy flag, order ID, price, quantity, time and
 * symbol.
 */
using System;

namespace BranoVex
{
    public class Execution
    {
        public string Account { get; set; }
        public bool Buy { get; set; }
        public string OrderId { get; set; }
        public double Price { get; set; }
        public int Quantity { get; set; }
        public DateTime Time { get; set; }
        public string Symbol { get; set; }
    }
}
