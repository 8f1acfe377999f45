/*
 * Holds one broker position: its account and symbol, quantity, cost basis and acquisition date.
 */
using System;

namespace Norbefen.ESignal.Plugin.Models
{
   public class NorbefenPosition
    {
        public Int64 Id { get; set; }
        public Int64 AccountNumber { get; set; }
        public string Symbol { get; set; }
        public Int64 Quantity { get; set; }
        public double CostBasis { get; set; }
        public DateTime DateAcquired { get; set; }
        public string Description { get; set; }
    }
}
