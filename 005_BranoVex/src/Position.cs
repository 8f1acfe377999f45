/*
 * Tracks a single trade by its trade id. Each property read scans the session's trades or closed
 * trades table for that id. Update treats the trade as open when it appears in the trades table,
 * otherwise it reads the closed trades table. It then fills the matching fields and raises
 * PositionChanged. The constructor does not call Update, so all values stay at their defaults
 * until the first Update.
 */
using System;
using System.Linq;
using BranoVex.Extensions;
using fxcore2;
using log4net;

namespace BranoVex
{
    internal class Position : IPositionInternal
    {
        private readonly O2GSession session;
        private readonly double minTick;
        private static readonly ILog log = LogManager.GetLogger(typeof (Position));

        public string Id { get; private set; }

        public string Account { get; private set; }

        public double AveragePrice { get; private set; }

        public double Commission { get; private set; }

        public double GrossPL { get; private set; }

        public int? GrossPLTicks { get; private set; }

        public int Quantity { get; private set; }

        public double RealizedProfitLoss { get; private set; }

        public double RolloverInterest { get; private set; }

        public string Symbol { get; private set; }

        public double UsedMargin { get; private set; }

        public string DisplayedId
        {
            get{ return TradeId; }
        }

        public string TradeId { get; private set; }

        public Position(SymbolDescription symbol, O2GSession session, string accountID, string tradeId)
        {
            Account = accountID;
            TradeId =tradeId;
            Id =tradeId;
            Symbol = symbol.Symbol;
            this.session = session;
            // Price size of one tick. For example, MinMovement 5 with PriceScale 100000 gives
            // 0.00005.
            minTick = (double)symbol.MinMovement / (double)symbol.PriceScale;
        }

        public event EventHandler<PositionChangedEventArgs> PositionChanged = delegate { };

        public void Update()
        {
            // Both rows are fetched before branching. Opened then scans the trades table a third
            // time.
            var openedPositionRow = OpenedPositionRow;
            var closedPositionRow = ClosedPositionRow;
            if (Opened)
            {
                UpdateOpenedPositionFields(openedPositionRow);
            }
            else
            {
                UpdateClosedPositionFields(closedPositionRow);
            }
            PositionChanged(this, new PositionChangedEventArgs {Position = this});
        }

        private void UpdateOpenedPositionFields(O2GTradeTableRow openedPositionRow)
        {
            log.DebugMessage("UpdateOpenedPositionFields", openedPositionRow);
            AveragePrice = openedPositionRow.OpenRate;
            Commission = openedPositionRow.Commission;
            GrossPL = openedPositionRow.GrossPL;
            GrossPLTicks = this.CalculatePLTicks(session, minTick);
            Quantity = openedPositionRow.QuantityWithSign();
            // An open trade has realized nothing yet, so the profit sits entirely in GrossPL.
            RealizedProfitLoss = 0;
            RolloverInterest = openedPositionRow.RolloverInterest;
            UsedMargin = openedPositionRow.UsedMargin;
        }

        private void UpdateClosedPositionFields(O2GClosedTradeRow closedPositionRow)
        {
            log.DebugMessage("UpdateClosedPositionFields", closedPositionRow);
            // Once closed, the size, price, open profit and margin are zeroed. The closed row
            // supplies the realized profit, commission and rollover.
            AveragePrice = 0;
            Commission = closedPositionRow.Commission;
            GrossPL = 0;
            GrossPLTicks = 0;
            Quantity = 0;
            RealizedProfitLoss = closedPositionRow.GrossPL;
            RolloverInterest = closedPositionRow.RolloverInterest;
            UsedMargin = 0;
        }

        public bool Opened
        {
            // Recomputed on every read by scanning the trades table.
            get { return OpenedPositionRow != null; }
        }

        private O2GTradeTableRow OpenedPositionRow
        {
            get
            {
                return session.TradesAsEnumerable().FirstOrDefault(row => row.TradeID == TradeId);
            }
        }

        private O2GClosedTradeTableRow ClosedPositionRow
        {
            get
            {
                return session.ClosedTradesAsEnumerable().FirstOrDefault(row => row.TradeID == TradeId);
            }
        }
    }
}
