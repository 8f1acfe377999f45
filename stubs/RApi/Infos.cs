// Stand-in for com.omnesys.rapi's info and report types: only the fields the plug-in reads are filled by REngine.
using System.Collections.Generic;

namespace com.omnesys.rapi
{
    public class AlertInfo { public int AlertType; public string Message; }

    /// <summary>Market data for one contract.</summary>
    public abstract class MarketInfo { public string Symbol; public string Exchange; }
    public class AskInfo : MarketInfo { public double Price; public int Size; }
    public class BidInfo : MarketInfo { public double Price; public int Size; }
    public class HighPriceInfo : MarketInfo { public double Price; }
    public class LowPriceInfo : MarketInfo { public double Price; }
    public class TradeInfo : MarketInfo { public double Price; public int Size; }
    public class TradeVolumeInfo : MarketInfo { public int TotalVolume; }

    /// <summary>One price band of a contract: its tick size and the decimals its prices carry.</summary>
    public class PriceIncrRow { public double PriceIncr; public int Precision; }
    public class PriceIncrInfo : MarketInfo { public List<PriceIncrRow> Rows = new List<PriceIncrRow>(); }

    /// <summary>RpCode 0 for a known contract, 7 for an unknown one.</summary>
    public class RefDataInfo : MarketInfo
    {
        public int RpCode;
        public string Description, Currency, InstrumentType;
        public double SinglePointValue;
    }

    public class RmsInfo
    {
        public string Status, Algorithm;
        public double CashOnHand, MinMarginBalance, CommissionFillRate, MinAccountBalance, LossLimit;
        public int BuyLimit, SellLimit, MaxOrderQty;
    }

    public class AccountInfo { public string AccountId, FcmId, IbId; public RmsInfo RmsInfo; }
    public class AccountListInfo { public List<AccountInfo> Accounts = new List<AccountInfo>(); }

    /// <summary>Account figures when Symbol is null, else one position of the account.</summary>
    public class PnlInfo : MarketInfo
    {
        public AccountInfo Account;
        public int Position;
        public double AvgOpenFillPrice, OpenPnl, ClosedPnl, AccountBalance;
    }

    /// <summary>The state of one order. QuantityToFill is 0 once the order is complete.</summary>
    public class LineInfo : MarketInfo
    {
        public AccountInfo Account;
        public string OrderNum, BuySellType, OrderType, OrderDuration, Status, CompletionReason;
        public int QuantityToFill, Filled, Unfilled, Ssboe;
        public double PriceToFill = double.NaN, TriggerPrice = double.NaN, AvgFillPrice = double.NaN;
        internal LineInfo Copy() => (LineInfo)MemberwiseClone();
    }

    /// <summary>Answer to one order request; Context is the object passed with the request.</summary>
    public class OrderReport : MarketInfo
    {
        public AccountInfo Account;
        public string OrderNum, BuySellType, Text;
        public object Context;
        public int Ssboe;
    }
    public class OrderFillReport : OrderReport { public int FillSize; public double FillPrice; }
    public class OrderBustReport : OrderReport { }
    public class OrderCancelReport : OrderReport { }
    public class OrderFailureReport : OrderReport { }
    public class OrderModifyReport : OrderReport { }
    public class OrderNotCancelledReport : OrderReport { }
    public class OrderNotModifiedReport : OrderReport { }
    public class OrderRejectReport : OrderReport { }
    public class OrderStatusReport : OrderReport { }
    public class OrderTradeCorrectReport : OrderReport { }
    public class OrderTriggerPulledReport : OrderReport { }
    public class OrderTriggerReport : OrderReport { }

    // Raised by no call of this stand-in.
    public class ClosePriceInfo { }
    public class ClosingIndicatorInfo { }
    public class EndQuoteInfo { }
    public class EquityOptionListInfo { }
    public class EquityOptionStrategyListInfo { }
    public class ExchangeListInfo { }
    public class OrderBookInfo { }
    public class MarketModeInfo { }
    public class OpenInterestInfo { }
    public class OpenPriceInfo { }
    public class OptionListInfo { }
    public class OpeningIndicatorInfo { }
    public class SettlementPriceInfo { }
    public class StrategyInfo { }
    public class StrategyListInfo { }
    public class TimeBarInfo { }
    public class TimeBarReplayInfo { }
    public class TradeReplayInfo { }
    public class PasswordChangeInfo { }
    public class ProductRmsListInfo { }
    public class ExecutionReplayInfo { }
    public class OrderReplayInfo { }
    public class PnlReplayInfo { }
    public class SodReport { }
}
