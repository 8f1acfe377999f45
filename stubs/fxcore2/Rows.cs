/*
 * Stand-in for the fxcore2 broker API (served by no registry): the row types of its five tables.
 * Rows are snapshots: the in-memory broker (O2GSession) replaces a row by a changed copy, so a row
 * that a caller holds never changes under it.
 */
using System;

namespace fxcore2
{
    public abstract class O2GRow
    {
        internal abstract string Key { get; }

        internal O2GRow Copy()
        {
            return (O2GRow)MemberwiseClone();
        }
    }

    public class O2GOfferRow : O2GRow
    {
        public string OfferID { get; internal set; }
        public string Instrument { get; internal set; }
        public int Digits { get; internal set; }
        public double PointSize { get; internal set; }
        public double PipCost { get; internal set; }
        public int InstrumentType { get; internal set; }
        public string TradingStatus { get; internal set; }
        public string SubscriptionStatus { get; internal set; }
        public double Bid { get; internal set; }
        public double Ask { get; internal set; }
        public double High { get; internal set; }
        public double Low { get; internal set; }
        internal int BaseUnitSize { get; set; }
        internal override string Key { get { return OfferID; } }
    }

    public class O2GOfferTableRow : O2GOfferRow
    {
    }

    public class O2GAccountRow : O2GRow
    {
        public string AccountID { get; internal set; }
        public string AccountName { get; internal set; }
        public string AccountKind { get; internal set; }
        public int AmountLimit { get; internal set; }
        public double Balance { get; internal set; }
        public int BaseUnitSize { get; internal set; }
        public DateTime LastMarginCallDate { get; internal set; }
        public string LeverageProfileID { get; internal set; }
        public double M2MEquity { get; internal set; }
        public bool MaintenanceFlag { get; internal set; }
        public string MaintenanceType { get; internal set; }
        public string ManagerAccountID { get; internal set; }
        public string MarginCallFlag { get; internal set; }
        public double NonTradeEquity { get; internal set; }
        public double UsedMargin { get; internal set; }
        public double UsedMargin3 { get; internal set; }
        internal override string Key { get { return AccountID; } }
    }

    public class O2GAccountTableRow : O2GAccountRow
    {
        public double DayPL { get; internal set; }
        public double Equity { get; internal set; }
        public double GrossPL { get; internal set; }
        public double UsableMargin { get; internal set; }
    }

    public class O2GOrderRow : O2GRow
    {
        public string OrderID { get; internal set; }
        public string RequestID { get; internal set; }
        public string AccountID { get; internal set; }
        public string OfferID { get; internal set; }
        public string TradeID { get; internal set; }
        public string Type { get; internal set; }
        public string BuySell { get; internal set; }
        public int Amount { get; internal set; }
        public int OriginAmount { get; internal set; }
        public int FilledAmount { get; internal set; }
        public double Rate { get; internal set; }
        public double ExecutionRate { get; internal set; }
        public string Status { get; internal set; }
        public DateTime StatusTime { get; internal set; }
        public string TimeInForce { get; internal set; }
        public string RequestTXT { get; internal set; }
        internal override string Key { get { return OrderID; } }
    }

    public class O2GOrderTableRow : O2GOrderRow
    {
    }

    public class O2GTradeRow : O2GRow
    {
        public string TradeID { get; internal set; }
        public string AccountID { get; internal set; }
        public string OfferID { get; internal set; }
        public string BuySell { get; internal set; }
        public int Amount { get; internal set; }
        public double OpenRate { get; internal set; }
        public double Commission { get; internal set; }
        public double RolloverInterest { get; internal set; }
        public double UsedMargin { get; internal set; }
        internal override string Key { get { return TradeID; } }
    }

    public class O2GTradeTableRow : O2GTradeRow
    {
        public double GrossPL { get; internal set; }
    }

    public class O2GClosedTradeRow : O2GRow
    {
        public string TradeID { get; internal set; }
        public string AccountID { get; internal set; }
        public string OfferID { get; internal set; }
        public string BuySell { get; internal set; }
        public int Amount { get; internal set; }
        public double OpenRate { get; internal set; }
        public double CloseRate { get; internal set; }
        public double GrossPL { get; internal set; }
        public double Commission { get; internal set; }
        public double RolloverInterest { get; internal set; }
        internal override string Key { get { return TradeID; } }
    }

    public class O2GClosedTradeTableRow : O2GClosedTradeRow
    {
    }
}
