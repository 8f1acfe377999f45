/*
 * Stand-in for the fxcore2 broker API (served by no registry): the table manager, its five typed
 * tables with their row events, and table update locking. The in-memory broker (O2GSession)
 * changes the tables on its worker thread, under the manager's lock, and raises the events there.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace fxcore2
{
    public enum O2GTableType
    {
        Offers,
        Accounts,
        Orders,
        Trades,
        ClosedTrades
    }

    public enum O2GTableManagerStatus
    {
        TablesLoading,
        TablesLoaded,
        TablesLoadFailed
    }

    public class RowEventArgs : EventArgs
    {
        internal RowEventArgs(O2GRow row)
        {
            RowData = row;
        }

        public O2GRow RowData { get; private set; }
    }

    public class O2GTableIterator
    {
        internal int Index;
    }

    public abstract class O2GTable
    {
        internal readonly List<O2GRow> Rows = new List<O2GRow>();

        public event EventHandler<RowEventArgs> RowAdded = delegate { };
        public event EventHandler<RowEventArgs> RowChanged = delegate { };
        public event EventHandler<RowEventArgs> RowDeleted = delegate { };

        public int Count
        {
            get { return Rows.Count; }
        }

        internal O2GRow Find(string key)
        {
            return Rows.Find(row => row.Key == key);
        }

        internal void RaiseAdded(O2GRow row) { RowAdded(this, new RowEventArgs(row)); }
        internal void RaiseChanged(O2GRow row) { RowChanged(this, new RowEventArgs(row)); }
        internal void RaiseDeleted(O2GRow row) { RowDeleted(this, new RowEventArgs(row)); }

        protected bool NextRow<T>(O2GTableIterator iterator, out T row) where T : O2GRow
        {
            row = iterator.Index < Rows.Count ? (T)Rows[iterator.Index++] : null;
            return row != null;
        }

        protected T RowAt<T>(int index) where T : O2GRow
        {
            return index >= 0 && index < Rows.Count ? (T)Rows[index] : null;
        }
    }

    public class O2GOffersTable : O2GTable
    {
        public bool getNextRow(O2GTableIterator iterator, out O2GOfferTableRow row) { return NextRow(iterator, out row); }
        public O2GOfferTableRow getRow(int index) { return RowAt<O2GOfferTableRow>(index); }
    }

    public class O2GAccountsTable : O2GTable
    {
        public bool getNextRow(O2GTableIterator iterator, out O2GAccountTableRow row) { return NextRow(iterator, out row); }
        public O2GAccountTableRow getRow(int index) { return RowAt<O2GAccountTableRow>(index); }
    }

    public class O2GOrdersTable : O2GTable
    {
        public bool getNextRow(O2GTableIterator iterator, out O2GOrderTableRow row) { return NextRow(iterator, out row); }
        public O2GOrderTableRow getRow(int index) { return RowAt<O2GOrderTableRow>(index); }
    }

    public class O2GTradesTable : O2GTable
    {
        public bool getNextRow(O2GTableIterator iterator, out O2GTradeTableRow row) { return NextRow(iterator, out row); }
        public O2GTradeTableRow getRow(int index) { return RowAt<O2GTradeTableRow>(index); }
    }

    public class O2GClosedTradesTable : O2GTable
    {
        public bool getNextRow(O2GTableIterator iterator, out O2GClosedTradeTableRow row) { return NextRow(iterator, out row); }
        public O2GClosedTradeTableRow getRow(int index) { return RowAt<O2GClosedTradeTableRow>(index); }
    }

    public class O2GTableManager
    {
        private readonly object sync = new object();
        private readonly Dictionary<O2GTableType, O2GTable> tables = new Dictionary<O2GTableType, O2GTable>
        {
            { O2GTableType.Offers, new O2GOffersTable() },
            { O2GTableType.Accounts, new O2GAccountsTable() },
            { O2GTableType.Orders, new O2GOrdersTable() },
            { O2GTableType.Trades, new O2GTradesTable() },
            { O2GTableType.ClosedTrades, new O2GClosedTradesTable() }
        };

        internal O2GTableManagerStatus Status = O2GTableManagerStatus.TablesLoading;

        public O2GTable getTable(O2GTableType type)
        {
            return tables[type];
        }

        public O2GTableManagerStatus getStatus()
        {
            return Status;
        }

        /// <summary>Holds the broker's changes back until unlockUpdates; the same thread may nest.</summary>
        public void lockUpdates()
        {
            Monitor.Enter(sync);
        }

        public void unlockUpdates()
        {
            Monitor.Exit(sync);
        }

        /// <summary>
        /// Adds, replaces (by key) or deletes a row under the lock, then raises the table's event.
        /// </summary>
        internal void Add(O2GTableType type, O2GRow row)
        {
            var table = tables[type];
            lock (sync) table.Rows.Add(row);
            table.RaiseAdded(row);
        }

        internal T Change<T>(O2GTableType type, string key, Action<T> change) where T : O2GRow
        {
            var table = tables[type];
            T row;
            lock (sync)
            {
                var index = table.Rows.FindIndex(r => r.Key == key);
                if (index < 0) return null;
                row = (T)table.Rows[index].Copy();
                change(row);
                table.Rows[index] = row;
            }
            table.RaiseChanged(row);
            return row;
        }

        internal void Delete(O2GTableType type, string key)
        {
            var table = tables[type];
            O2GRow row;
            lock (sync)
            {
                row = table.Find(key);
                if (row == null) return;
                table.Rows.Remove(row);
            }
            table.RaiseDeleted(row);
        }
    }
}
