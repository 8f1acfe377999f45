/*
 * Keeps the positions of a netting account: one NonHendgingPosition per symbol, which sums the
 * account's open and closed trades of that symbol. The constructor creates a position for each
 * symbol the account has trades in. Trade additions, changes and deletions of this account are
 * posted to the synchronization context captured at construction; there the symbol's position is
 * updated, or created and announced through PositionAdded.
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
    internal sealed class PositionsStorage : IPositionsStorageInternal
    {
        private readonly O2GSession session;
        private readonly string accountID;
        private readonly ReadOnlyCollection<SymbolDescription> symbols;
        /// <summary>
        /// One position per symbol name; entries are only ever added, by the constructor and by
        /// UpdatePosition.
        /// </summary>
        private readonly IDictionary<string, IPositionInternal> positions = new Dictionary<string, IPositionInternal>();
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event EventHandler<PositionAddedEventArgs> PositionAdded = (e, o) => { };

        public ReadOnlyCollection<IPosition> Positions
        {
            // Each read builds a new list, a snapshot that does not change when positions are
            // added later.
            get { return positions.Values.Select(position => (IPosition)position).ToList().AsReadOnly(); }
        }

        public PositionsStorage(O2GSession session, string accountID, ReadOnlyCollection<SymbolDescription> symbols)
        {
            this.session = session;
            this.accountID = accountID;
            this.symbols = symbols;

            // Offer IDs of this account's open and closed trades, each listed once.
            var offerIds = session.TradesAsEnumerable().Where(row => row.AccountID == accountID).Select(row => row.OfferID)
                                  .Concat(session.ClosedTradesAsEnumerable().Where(row => row.AccountID == accountID).Select(row => row.OfferID))
                                  .Distinct().ToList();
            // Symbols without trades get no position yet, and trades whose offer is not among the
            // symbols are skipped.
            foreach (var symbol in symbols.Where(symbol => offerIds.Contains(symbol.OfferId)))
            {
                positions[symbol.Symbol] = new NonHendgingPosition(symbol, accountID, session);
            }

            // All three row events go to one handler, since each of them only refreshes the row's
            // symbol.
            session.TradesTable().RowAdded += OnRowChanged;
            session.TradesTable().RowChanged += OnRowChanged;
            session.TradesTable().RowDeleted += OnRowChanged;
        }

        public void Dispose()
        {
            session.TradesTable().RowDeleted -= OnRowChanged;
            session.TradesTable().RowChanged -= OnRowChanged;
            session.TradesTable().RowAdded -= OnRowChanged;
        }

        private void OnRowChanged(object sender, RowEventArgs e)
        {
            // Runs on the table's event thread; only the account filter happens here, and the
            // row's OfferID is read later, inside the posted callback.
            var row = (O2GTradeTableRow)e.RowData;
            if (row.AccountID == accountID)
            {
                synchronizationContext.Post(state => UpdatePosition(row.OfferID), null);
            }
        }

        /// <summary>
        /// An offer that is not among the symbols is ignored, and a known symbol's position is
        /// updated. A first trade in a new symbol creates the position, stores it and only then
        /// raises PositionAdded, so handlers already find it in Positions.
        /// </summary>
        private void UpdatePosition(string offerId)
        {
            var symbol = symbols.FirstOrDefault(description => description.OfferId == offerId);
            if (symbol == null)
            {
                return;
            }

            IPositionInternal position;
            if (positions.TryGetValue(symbol.Symbol, out position))
            {
                position.Update();
                return;
            }

            position = new NonHendgingPosition(symbol, accountID, session);
            positions.Add(symbol.Symbol, position);
            PositionAdded(this, new PositionAddedEventArgs { Position = position });
        }
    }
}
