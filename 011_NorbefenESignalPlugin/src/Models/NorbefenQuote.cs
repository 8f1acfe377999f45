/*
 * Holds one market quote for a symbol as plain settable properties. The last trade, the bid and
 * the ask each carry their own timestamp, alongside session range, volume counts and 52-week and
 * year-to-date extremes with the dates they were reached.
 */
using System;

namespace Norbefen.ESignal.Plugin.Models
{
    public class NorbefenQuote
    {
        public string Symbol { get; set; }
        public DateTime TradeDate { get; set; }
        public DateTime BidDate { get; set; }
        public DateTime AskDate { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public Int64 Volume { get; set; }
        public Int64 LastVolume { get; set; }
        public Int64 CVolume { get; set; }
        /// <summary>
        /// Bid and Ask pair with BidSize, AskSize, BidDate and AskDate, and the sizes are whole
        /// counts.
        /// </summary>
        public double Bid { get; set; }
        public double Ask { get; set; }
        public double Last { get; set; }
        public Int64 BidSize { get; set; }
        public Int64 AskSize { get; set; }
        public Int64 TradeCount { get; set; }
        /// <summary>
        /// TradeCondition, MarketCondition and Direction stay raw integer codes, and
        /// TradingConstants holds no table that names them.
        /// </summary>
        public Int64 TradeCondition { get; set; }
        public Int64 MarketCondition { get; set; }
        public Int64 Direction { get; set; }
        public double Change { get; set; }
        public double High52Week { get; set; }
        public double Low52Week { get; set; }
        public DateTime High52WeekDate { get; set; }
        public DateTime Low52WeekDate { get; set; }
        public double AverageVolume { get; set; }
        public double HighYTD { get; set; }
        public double LowYTD { get; set; }
        public DateTime HighYTDDate { get; set; }
        public DateTime LowYTDDate { get; set; }
        public double Volatility { get; set; }
        public DateTime LastSplitDate { get; set; }
        public double LastSplitFactor { get; set; }
        public Int64 Delay { get; set; }
        public string ExchangeID { get; set; }
        public string SymbolDescription { get; set; }
        public string type { get; set; }
    }
}
