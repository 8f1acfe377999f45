/*
 * Each engine callback becomes a closure that names its target: order reports go to
 * OrdersController, PnL to the accounts or positions controller, and reference data and price
 * increments to SymbolInfoController. Best, high, low, trade and volume updates go to
 * WeltenoPlugin.OnQuote as a DailyDiff, and depth quotes go to OnDepth with a setter for one side
 * of the DOM. The queue is the only state shared between the engine thread that posts and the
 * pumping thread that dispatches. Controllers are looked up when a closure runs, not when it is
 * posted.
 */
using System;
using System.Collections.Concurrent;
using com.omnesys.rapi;
using TalnoDor.ApiWrappers;

namespace TalnoDor
{
    /// <summary>
    /// Routes the engine's callbacks to the plug-in's controllers. The engine calls on its own
    /// thread, so each callback is queued and run by Dispatch when the host pumps messages; Connection
    /// is then touched on one thread only.
    /// </summary>
    sealed class CallbacksHandler : BaseCallbacksHandler
    {
        readonly WeltenoPlugin m_plugin;
        /// <summary>
        /// ConcurrentQueue lets the engine thread enqueue while the pumping thread dequeues without
        /// a lock, and it is first-in first-out, so reports on one order keep their arrival order.
        /// </summary>
        readonly ConcurrentQueue<Action> m_queue = new ConcurrentQueue<Action>();

        public CallbacksHandler(WeltenoPlugin plugin)
        {
            m_plugin = plugin;
        }

        /// <summary>
        /// Runs the queued callbacks in the order they arrived.
        /// </summary>
        public void Dispatch()
        {
            Action action;
            // The loop stops only when the queue is empty, so callbacks posted while it runs are
            // handled in the same pump; an exception from an action ends the pass and leaves the
            // rest queued.
            while (m_queue.TryDequeue(out action))
                action();
        }

        void Post(Action action)
        {
            m_queue.Enqueue(action);
        }

        public override void Alert(AlertInfo oInfo) => Post(() => m_plugin.OnAlert(oInfo));

        public override void AccountList(AccountListInfo oInfo) => Post(() => m_plugin.OnAccountList(oInfo));

        /// <summary>
        /// Updates without a symbol carry the account's figures, the others one position.
        /// </summary>
        public override void PnlUpdate(PnlInfo oInfo) => Post(() =>
        {
            // A null Symbol marks an account-level update; one with Symbol set goes to
            // PositionsController.OnPositionUpdate.
            if (oInfo.Symbol == null)
                m_plugin.AccountsController.OnAccountPnlUpdate(oInfo);
            else
                m_plugin.PositionsController.OnPositionUpdate(oInfo);
        });

        public override void LineUpdate(LineInfo oInfo) => Post(() => m_plugin.OrdersController.OnLineChanged(oInfo));
        public override void StatusReport(OrderStatusReport oReport) => Post(() => m_plugin.OrdersController.OnOrderSuccess(oReport));
        public override void CancelReport(OrderCancelReport oReport) => Post(() => m_plugin.OrdersController.OnOrderCanceled(oReport));
        public override void RejectReport(OrderRejectReport oReport) => Post(() => m_plugin.OrdersController.OnOrderRejected(oReport));
        public override void FailureReport(OrderFailureReport oReport) => Post(() => m_plugin.OrdersController.OnOrderFailed(oReport));
        public override void ModifyReport(OrderModifyReport oReport) => Post(() => m_plugin.OrdersController.OnOrderModified(oReport));
        public override void NotCancelledReport(OrderNotCancelledReport oReport) => Post(() => m_plugin.OrdersController.OnOrderNotCancelled(oReport));
        public override void NotModifiedReport(OrderNotModifiedReport oReport) => Post(() => m_plugin.OrdersController.OnOrderNotModified(oReport));
        public override void FillReport(OrderFillReport oReport) => Post(() => m_plugin.OrdersController.OnOrderFilled(oReport));

        public override void RefData(RefDataInfo oInfo) => Post(() =>
        {
            // ProcessSymbols runs after each of the two replies that SubscribeSymbol asks for,
            // here and in PriceIncrUpdate, so it sees whichever parts have arrived.
            m_plugin.SymbolInfoController.RefDataReceived(oInfo);
            m_plugin.SymbolInfoController.ProcessSymbols();
        });

        public override void PriceIncrUpdate(PriceIncrInfo oInfo) => Post(() =>
        {
            m_plugin.SymbolInfoController.SymbolPriceIncrReceived(oInfo);
            m_plugin.SymbolInfoController.ProcessSymbols();
        });

        /// <summary>
        /// Each of these six builds a DailyDiff from the callback and its contract; OnQuote uses it
        /// only for a subscribed symbol.
        /// </summary>
        public override void BestAskQuote(AskInfo oInfo) => Post(() => m_plugin.OnQuote(new Daily.DailyDiff(oInfo, Of(oInfo))));
        public override void BestBidQuote(BidInfo oInfo) => Post(() => m_plugin.OnQuote(new Daily.DailyDiff(oInfo, Of(oInfo))));
        public override void HighPrice(HighPriceInfo oInfo) => Post(() => m_plugin.OnQuote(new Daily.DailyDiff(oInfo, Of(oInfo))));
        public override void LowPrice(LowPriceInfo oInfo) => Post(() => m_plugin.OnQuote(new Daily.DailyDiff(oInfo, Of(oInfo))));
        public override void TradePrint(TradeInfo oInfo) => Post(() => m_plugin.OnQuote(new Daily.DailyDiff(oInfo, Of(oInfo))));
        public override void TradeVolume(TradeVolumeInfo oInfo) => Post(() => m_plugin.OnQuote(new Daily.DailyDiff(oInfo, Of(oInfo))));

        /// <summary>
        /// The lambda replaces one side of the DOM with the whole received quote.
        /// </summary>
        public override void AskQuote(AskInfo oInfo) => Post(() => m_plugin.OnDepth(Of(oInfo), dom => dom.ask = oInfo));
        public override void BidQuote(BidInfo oInfo) => Post(() => m_plugin.OnDepth(Of(oInfo), dom => dom.bid = oInfo));

        /// <summary>
        /// The Contract is built from the info's Symbol and Exchange.
        /// </summary>
        static Contract Of(MarketInfo info) => new Contract(info.Symbol, info.Exchange);
    }
}
