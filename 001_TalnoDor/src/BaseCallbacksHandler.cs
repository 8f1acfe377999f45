/*
 * Gives each callback overridden here an empty body, so quote, price, reference data, account,
 * P&L, replay and order report callbacks are accepted and dropped by default. A handler derived
 * from this class overrides only the callbacks it needs. Each of those overrides can pass the info
 * object to the matching controller method, since the parameter types line up with those methods.
 */
using com.omnesys.rapi;

namespace TalnoDor
{
    class BaseCallbacksHandler : RCallbacks
    {
        /// <summary>
        /// An alert is discarded here, so Connection.Alerts gets entries only if a derived handler
        /// adds them.
        /// </summary>
        public override void Alert(AlertInfo oInfo)
        {
        }

        /// <summary>
        /// Quote, price and book callbacks from here down to TradeReplay are ignored unless
        /// overridden, so no market data reaches the host through this base class.
        /// </summary>
        public override void AskQuote(AskInfo oInfo)
        {
        }

        public override void BestAskQuote(AskInfo oInfo)
        {
        }

        public override void BestBidQuote(BidInfo oInfo)
        {
        }

        public override void BidQuote(BidInfo oInfo)
        {
        }

        public override void ClosePrice(ClosePriceInfo oInfo)
        {
        }

        public override void ClosingIndicator(ClosingIndicatorInfo oInfo)
        {
        }

        public override void EndQuote(EndQuoteInfo oInfo)
        {
        }

        public override void EquityOptionList(EquityOptionListInfo oInfo)
        {
        }

        public override void EquityOptionStrategyList(EquityOptionStrategyListInfo oInfo)
        {
        }

        public override void ExchangeList(ExchangeListInfo oInfo)
        {
        }

        public override void HighPrice(HighPriceInfo oInfo)
        {
        }

        /// <summary>
        /// The order book snapshot is dropped like the quotes above it.
        /// </summary>
        public override void LimitOrderBook(OrderBookInfo oInfo)
        {
        }

        public override void LowPrice(LowPriceInfo oInfo)
        {
        }

        public override void MarketMode(MarketModeInfo oInfo)
        {
        }

        public override void OpenInterest(OpenInterestInfo oInfo)
        {
        }

        public override void OpenPrice(OpenPriceInfo oInfo)
        {
        }

        public override void OptionList(OptionListInfo oInfo)
        {
        }

        public override void OpeningIndicator(OpeningIndicatorInfo oInfo)
        {
        }

        public override void PriceIncrUpdate(PriceIncrInfo oInfo)
        {
        }

        public override void RefData(RefDataInfo oInfo)
        {
        }

        public override void SettlementPrice(SettlementPriceInfo oInfo)
        {
        }

        public override void Strategy(StrategyInfo oInfo)
        {
        }

        public override void StrategyList(StrategyListInfo oInfo)
        {
        }

        public override void TradeCondition(TradeInfo oInfo)
        {
        }

        public override void TradePrint(TradeInfo oInfo)
        {
        }

        public override void TradeVolume(TradeVolumeInfo oInfo)
        {
        }

        /// <summary>
        /// Time bar and replay data are ignored here as well.
        /// </summary>
        public override void TimeBar(TimeBarInfo oInfo)
        {
        }

        public override void TimeBarReplay(TimeBarReplayInfo oInfo)
        {
        }

        public override void TradeReplay(TradeReplayInfo oInfo)
        {
        }

        /// <summary>
        /// The account list is dropped here, so AccountsController.AccountsListReceived gets one
        /// only if a derived handler overrides this and passes the AccountListInfo on.
        /// </summary>
        public override void AccountList(AccountListInfo oInfo)
        {
        }

        public override void PasswordChange(PasswordChangeInfo oInfo)
        {
        }

        public override void ProductRmsList(ProductRmsListInfo oInfo)
        {
        }

        public override void ExecutionReplay(ExecutionReplayInfo oInfo)
        {
        }

        /// <summary>
        /// LineInfo is the type OrdersController.OnLineChanged takes, so order lines reach
        /// Connection.Orders only through an override of this callback.
        /// </summary>
        public override void LineUpdate(LineInfo oInfo)
        {
        }

        /// <summary>
        /// Open order and order replays are ignored unless overridden.
        /// </summary>
        public override void OpenOrderReplay(OrderReplayInfo oInfo)
        {
        }

        public override void OrderReplay(OrderReplayInfo oInfo)
        {
        }

        public override void PnlReplay(PnlReplayInfo oInfo)
        {
        }

        /// <summary>
        /// PnlInfo is the type taken both by AccountsController.OnAccountPnlUpdate and by
        /// PositionsController.OnPositionUpdate, so one override can feed both.
        /// </summary>
        public override void PnlUpdate(PnlInfo oInfo)
        {
        }

        public override void SodUpdate(SodReport oReport)
        {
        }

        /// <summary>
        /// Bust reports have no matching OrdersController handler and stay ignored.
        /// </summary>
        public override void BustReport(OrderBustReport oReport)
        {
        }

        public override void CancelReport(OrderCancelReport oReport)
        {
        }

        public override void FailureReport(OrderFailureReport oReport)
        {
        }

        /// <summary>
        /// A fill report matches OrdersController.OnOrderFilled. Without an override, no executions
        /// reach the host.
        /// </summary>
        public override void FillReport(OrderFillReport oReport)
        {
        }

        public override void ModifyReport(OrderModifyReport oReport)
        {
        }

        public override void NotCancelledReport(OrderNotCancelledReport oReport)
        {
        }

        public override void NotModifiedReport(OrderNotModifiedReport oReport)
        {
        }

        public override void OtherReport(OrderReport oReport)
        {
        }

        public override void RejectReport(OrderRejectReport oReport)
        {
        }

        /// <summary>
        /// Status, cancel, reject, failure, modify, not-cancelled and not-modified reports match
        /// the OrdersController handlers that complete pending requests.
        /// </summary>
        public override void StatusReport(OrderStatusReport oReport)
        {
        }

        public override void TradeCorrectReport(OrderTradeCorrectReport oReport)
        {
        }

        public override void TriggerPulledReport(OrderTriggerPulledReport oReport)
        {
        }

        public override void TriggerReport(OrderTriggerReport oReport)
        {
        }
    }
}
