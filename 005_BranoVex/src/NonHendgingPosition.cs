/*
 * Nets every open and closed trade in the session for one offer and account into a single position
 * per symbol. The constructor takes the rounding precision and tick size from the symbol
 * description and then calls Update right away. Each Update reads the session's trades table and
 * closed trades table again, filtering both by offer id and account. It rebuilds the open-trade
 * totals first, then the realized profit from closed trades, and finally raises PositionChanged.
 * The position keeps no trade rows between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BranoVex.Extensions;
using fxcore2;
using log4net;

namespace BranoVex
{
    internal sealed class NonHendgingPosition : IPositionInternal
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (NonHendgingPosition));
        private readonly string offerId;
        private readonly O2GSession session;
        private readonly int precision;
        private readonly double minTick;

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

        /// <summary>
        /// Always null here; the Id of this netted position is the symbol.
        /// </summary>
        public string DisplayedId
        {
            get { return null; }
        }

        public event EventHandler<PositionChangedEventArgs> PositionChanged = delegate { };

        public NonHendgingPosition(SymbolDescription symbolDescription, string account, O2GSession session)
        {
            this.session = session;
            Account = account;
            Symbol = symbolDescription.Symbol;
            // The symbol doubles as the position id, so there is one such position per symbol and
            // account.
            Id = Symbol;
            offerId = symbolDescription.OfferId;
            // Decimal places used when rounding profit figures. For example, a PriceScale of
            // 100000 gives 5, and a PriceScale of 250 gives log10 ≈ 2.39, which truncates to 2.
            precision = (int) Math.Log10(symbolDescription.PriceScale);
            // Price size of one tick. For example, MinMovement 1 with PriceScale 100000 gives
            // 0.00001.
            minTick = (double)symbolDescription.MinMovement / (double)symbolDescription.PriceScale;
            // Update runs inside the constructor, so this first PositionChanged reaches only the
            // empty default handler, because nobody can have subscribed yet.
            Update();
        }

        public void Update()
        {
            UpdateOpenedPostionFields();
            UpdateClosedPositionFields();
            PositionChanged(this, new PositionChangedEventArgs {Position = this});
        }

        private void UpdateOpenedPostionFields()
        {
            var rows = CollectOpenPositionRows();
            log.DebugMessage("UpdateOpenedPostionFields ",rows);
            CalculateOpenPositionRowsSummary(rows);
        }

        private void UpdateClosedPositionFields()
        {
            var rows = CollectClosedPositionRows();
            log.DebugMessage("UpdateClosedPositionFields ",rows);
            CalculateClosedPositionRowsSummary(rows);
        }

        private void CalculateOpenPositionRowsSummary(IList<O2GTradeTableRow> rows)
        {
            // Signed net quantity over all matching trades. It must be set before
            // CalculateAveragePrice, which reads Quantity.
            Quantity = rows.Sum(row => row.QuantityWithSign());
            AveragePrice = CalculateAveragePrice(rows);
            GrossPL = Math.Round(rows.Sum(row => row.GrossPL),precision);
            // Computed only after Quantity, AveragePrice and GrossPL have been assigned for this
            // update.
            GrossPLTicks = this.CalculatePLTicks(session, minTick);
            Commission = rows.Sum(row => row.Commission);
            UsedMargin = rows.Sum(row => row.UsedMargin);
            RolloverInterest = rows.Sum(row => row.RolloverInterest);
        }

        private void CalculateClosedPositionRowsSummary(IEnumerable<O2GClosedTradeTableRow> rows)
        {
            // Realized profit is the sum of GrossPL over the account's closed trades for this
            // offer, rounded to the same precision as the open GrossPL.
            RealizedProfitLoss = Math.Round(rows.Sum(row => row.GrossPL), precision);
        }

        /// <summary>
        /// Volume-weighted open price, or 0 when the net quantity is zero. For example, long trades
        /// of 1000 at 1.10 and 3000 at 1.20 give (1100 + 3600) / 4000 = 1.175.
        /// </summary>
        private double CalculateAveragePrice(IEnumerable<O2GTradeTableRow> rows)
        {
            if (Quantity == 0)
            {
                return 0;
            }
            return rows.Select(row => row.Amount*row.OpenRate).Sum()/Math.Abs(Quantity);
        }

        /// <summary>
        /// True when the rows are empty or all on the same side.
        /// </summary>
        private static bool AllRowsHasSameSide(IEnumerable<O2GTradeTableRow> rows)
        {
            return rows.Select(row => row.IsLong()).Distinct().Count() <= 1;
        }

        private IList<O2GTradeTableRow> CollectOpenPositionRows()
        {
            // The rows are materialized into a list, so the several sums in
            // CalculateOpenPositionRowsSummary do not each scan the session table again.
            return session.TradesAsEnumerable().Where(row => row.OfferID == offerId && row.AccountID == Account).ToList();
        }

        private IEnumerable<O2GClosedTradeTableRow> CollectClosedPositionRows()
        {
            return
                session.ClosedTradesAsEnumerable().Where(row => row.OfferID == offerId && row.AccountID == Account).
                    ToList();
        }
    }
}
