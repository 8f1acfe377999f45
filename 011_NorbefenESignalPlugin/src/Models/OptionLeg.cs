/*
 * Holds one leg of a multi-leg option order, with the same order and fill fields as NorbefenOrder
 * but with OptionSymbol and PrimarySymbol in place of an id, account and symbol.
 */
using System;

namespace Norbefen.ESignal.Plugin.Models
{
    public class OptionLeg
    {
        public string OptionSymbol { get; set; }
        public string OrderType { get; set; }
        public string OrderClass { get; set; }
        public string PrimarySymbol { get; set; }
        public string Side { get; set; }
        /// <summary>
        /// When the parent non-equity order's own Quantity is zero or less, the first leg's
        /// Quantity becomes the platform order's total quantity.
        /// </summary>
        public Int64 Quantity { get; set; }
        public string Status { get; set; }
        public string Duration { get; set; }
        public double Price { get; set; }
        public string OptionType { get; set; }
        public DateTime OptionExpirationDate { get; set; }
        public string Exchange { get; set; }
        public double AverageFillPrice { get; set; }
        public Int64 QuantityExecuted { get; set; }
        public string ExchangeExecutedAt { get; set; }
        public double PriceLast { get; set; }
        public Int64 QuantityLast { get; set; }
        public Int64 QuantityRemaining { get; set; }
        public double StopPrice { get; set; }
        public Int64 NumberOfLegs { get; set; }
        public string Strategy { get; set; }
        public bool IsExtendedHours { get; set; }
    }
}
