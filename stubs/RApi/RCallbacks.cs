// Stand-in for com.omnesys.rapi's RCallbacks: the events the in-memory REngine raises on its own thread.
namespace com.omnesys.rapi
{
    public abstract class RCallbacks
    {
        public abstract void Alert(AlertInfo oInfo);
        public abstract void AskQuote(AskInfo oInfo);
        public abstract void BestAskQuote(AskInfo oInfo);
        public abstract void BestBidQuote(BidInfo oInfo);
        public abstract void BidQuote(BidInfo oInfo);
        public abstract void ClosePrice(ClosePriceInfo oInfo);
        public abstract void ClosingIndicator(ClosingIndicatorInfo oInfo);
        public abstract void EndQuote(EndQuoteInfo oInfo);
        public abstract void EquityOptionList(EquityOptionListInfo oInfo);
        public abstract void EquityOptionStrategyList(EquityOptionStrategyListInfo oInfo);
        public abstract void ExchangeList(ExchangeListInfo oInfo);
        public abstract void HighPrice(HighPriceInfo oInfo);
        public abstract void LimitOrderBook(OrderBookInfo oInfo);
        public abstract void LowPrice(LowPriceInfo oInfo);
        public abstract void MarketMode(MarketModeInfo oInfo);
        public abstract void OpenInterest(OpenInterestInfo oInfo);
        public abstract void OpenPrice(OpenPriceInfo oInfo);
        public abstract void OptionList(OptionListInfo oInfo);
        public abstract void OpeningIndicator(OpeningIndicatorInfo oInfo);
        public abstract void PriceIncrUpdate(PriceIncrInfo oInfo);
        public abstract void RefData(RefDataInfo oInfo);
        public abstract void SettlementPrice(SettlementPriceInfo oInfo);
        public abstract void Strategy(StrategyInfo oInfo);
        public abstract void StrategyList(StrategyListInfo oInfo);
        public abstract void TradeCondition(TradeInfo oInfo);
        public abstract void TradePrint(TradeInfo oInfo);
        public abstract void TradeVolume(TradeVolumeInfo oInfo);
        public abstract void TimeBar(TimeBarInfo oInfo);
        public abstract void TimeBarReplay(TimeBarReplayInfo oInfo);
        public abstract void TradeReplay(TradeReplayInfo oInfo);
        public abstract void AccountList(AccountListInfo oInfo);
        public abstract void PasswordChange(PasswordChangeInfo oInfo);
        public abstract void ProductRmsList(ProductRmsListInfo oInfo);
        public abstract void ExecutionReplay(ExecutionReplayInfo oInfo);
        public abstract void LineUpdate(LineInfo oInfo);
        public abstract void OpenOrderReplay(OrderReplayInfo oInfo);
        public abstract void OrderReplay(OrderReplayInfo oInfo);
        public abstract void PnlReplay(PnlReplayInfo oInfo);
        public abstract void PnlUpdate(PnlInfo oInfo);
        public abstract void SodUpdate(SodReport oReport);
        public abstract void BustReport(OrderBustReport oReport);
        public abstract void CancelReport(OrderCancelReport oReport);
        public abstract void FailureReport(OrderFailureReport oReport);
        public abstract void FillReport(OrderFillReport oReport);
        public abstract void ModifyReport(OrderModifyReport oReport);
        public abstract void NotCancelledReport(OrderNotCancelledReport oReport);
        public abstract void NotModifiedReport(OrderNotModifiedReport oReport);
        public abstract void OtherReport(OrderReport oReport);
        public abstract void RejectReport(OrderRejectReport oReport);
        public abstract void StatusReport(OrderStatusReport oReport);
        public abstract void TradeCorrectReport(OrderTradeCorrectReport oReport);
        public abstract void TriggerPulledReport(OrderTriggerPulledReport oReport);
        public abstract void TriggerReport(OrderTriggerReport oReport);
    }
}
