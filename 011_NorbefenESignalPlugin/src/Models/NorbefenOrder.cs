/*
 * Holds one broker order as plain properties; Side, OrderType, Status and Duration are broker
 * strings that PluginOrderData lowercases and looks up in TradingConstants.
 */
using System;
using System.Collections.Generic;

namespace Norbefen.ESignal.Plugin.Models
{
   public class NorbefenOrder
    {
        public Int64 AccountNumber { get; set; }
        public Int64 Id { get; set; }
        public string OrderType { get; set; }
        public string OrderClass { get; set; }
        public string Symbol { get; set; }
        public string Side { get; set; }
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
        /// <summary>
        /// NumberOfLegs and OptionLegs are read together: when Quantity is not positive, a positive
        /// count makes the converter read OptionLegs[0], so the list must then hold at least one
        /// leg.
        /// </summary>
        public Int64 NumberOfLegs { get; set; }
        public string Strategy { get; set; }
        public bool IsExtendedHours { get; set; }
        public string OptionSymbol { get; set; }
        public List<OptionLeg> OptionLegs { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime TransactionDate { get; set; }
        /// <summary>
        /// getDataAsNorbefenData fills CreatedDate, not this property, from the platform's
        /// OrderTime, and getDataAsPluginData reads CreatedDate back.
        /// </summary>
        public DateTime OrderTime { get; set; }



    }
}
