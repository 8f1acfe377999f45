/*
 * Keeps one Position per trade ID, covering both the open and the closed trades of the session,
 * and keeps them current from the trades table. The constructor loads both tables into one
 * dictionary and updates each position. It then subscribes to trade additions, changes and
 * deletions, and every event is posted to the synchronization context captured at construction.
 * Additions create, update and announce a new position. Changes and deletions update the existing
 * position found by trade ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using BranoVex.Extensions;
using fxcore2;

namespace BranoVex
{
    internal sealed class HedgingPositionStorage : IPositionsStorageInternal
    {
        private readonly O2GSession session;
        private readonly string accountID;
        private readonly ReadOnlyCollection<SymbolDescription> symbols;

        /// <summary>
        /// Not readonly, because InitPositions replaces it with the merged dictionary.
        /// </summary>
        private IDictionary<string, IPositionInternal> positions = new Dictionary<string, IPositionInternal>();
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;

        public event EventHandler<PositionAddedEventArgs> PositionAdded = (e, o) => { };

        public ReadOnlyCollection<IPosition> Positions
        {
            get { return positions.Values.Select(position => (IPosition)position).ToList().AsReadOnly(); }
        }

        public HedgingPositionStorage(O2GSession session, string accountID, ReadOnlyCollection<SymbolDescription> symbols)
        {
            this.session = session;
            this.accountID = accountID;
            this.symbols = symbols;
            InitPositions();

            session.TradesTable().RowAdded += OnRowAdded;
            session.TradesTable().RowChanged += OnRowChanged;
            session.TradesTable().RowDeleted += OnRowDeleted;
        }

        public void Dispose()
        {
            session.TradesTable().RowDeleted -= OnRowDeleted;
            session.TradesTable().RowChanged -= OnRowChanged;
            session.TradesTable().RowAdded -= OnRowAdded;
        }

        private void InitPositions()
        {
            var workingPositions = from row in session.TradesAsEnumerable()
                                   where row.AccountID == accountID
                                   select CreatePosition(row);

            // ToDictionary throws if two rows share a trade ID.
            var workingDictionary = workingPositions.ToDictionary(position => position.TradeId,
                                                                  position => (IPositionInternal)position);

            foreach (var position in positions.Values)
            {
                position.Update();
            }

            var closedPositions = from row in session.ClosedTradesAsEnumerable()
                                  where row.AccountID == accountID
                                  select CreatePosition(row);

            var closedDictionary = closedPositions.ToDictionary(position => position.TradeId,
                                                                position => (IPositionInternal)position);

            // Open trades come first. A trade ID present in both the open and the closed tables
            // makes this final ToDictionary throw.
            positions = workingDictionary.Concat(closedDictionary).ToDictionary(pair => pair.Key, pair => pair.Value);
            
            foreach (var position in positions.Values)
            {
                position.Update();
            }
        }

        #region Working Positions

        private void OnRowAdded(object sender, RowEventArgs e)
        {
            if (((O2GTradeRow)e.RowData).AccountID != accountID) return;
            synchronizationContext.Post(state => OnRowAdded((O2GTradeTableRow)e.RowData), null);
        } 

        #endregion

        private void OnRowAdded(O2GTradeTableRow row)
        {
            var position = CreatePosition(row);
            // Add throws if the trade ID is already stored.
            positions.Add(row.TradeID, position);
            position.Update();
            PositionAdded(this, new PositionAddedEventArgs { Position = position });
        }
        
        private void OnRowChanged(object sender, RowEventArgs e)
        {
            if (((O2GTradeRow)e.RowData).AccountID != accountID) return;
            synchronizationContext.Post(state => OnRowChanged((O2GTradeTableRow)e.RowData), null);
        }

        private void OnRowDeleted(object sender, RowEventArgs e)
        {
            // Deletions go through the same update as changes, so the position stays in the
            // dictionary.
            if (((O2GTradeRow)e.RowData).AccountID != accountID) return;
            synchronizationContext.Post(state => OnRowChanged((O2GTradeTableRow)e.RowData), null);
        }

        private void OnRowChanged(O2GTradeRow row)
        {
            // The indexer throws KeyNotFoundException for a trade ID that was not loaded at start
            // or added later.
            positions[row.TradeID].Update();
        } 

        private Position CreatePosition(O2GTradeTableRow row)
        {
            // First throws when no symbol has the trade's offer ID, so every traded offer must be
            // in the symbol list.
            return new Position(symbols.First(symbol => symbol.OfferId == row.OfferID), session, accountID, row.TradeID);
        }

        private Position CreatePosition(O2GClosedTradeTableRow row)
        {
            return new Position(symbols.First(symbol => symbol.OfferId == row.OfferID), session, accountID, row.TradeID);
        }
    }
}
