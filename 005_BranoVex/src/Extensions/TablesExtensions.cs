/*
 * Typed access to trade rows and session tables. Each table accessor fetches a table from the
 * table manager by type and casts it to its concrete class. The AsEnumerable methods stream rows
 * lazily inside a TableLocker scope. Because they are iterators, the locker is created only at the
 * first MoveNext. It is disposed when the loop ends or the caller disposes the enumerator, as
 * foreach and LINQ operators do. A caller that stops early without disposing leaves the locker
 * undisposed.
 */
using System.Collections.Generic;
using fxcore2;

namespace BranoVex.Extensions
{
    internal static class TablesExtensions
    {
        public static bool IsLong(this O2GTradeTableRow row)
        {
            // Any value other than "B" counts as a sell.
            return row.BuySell == "B";
        }

        public static int QuantityWithSign(this O2GTradeTableRow row)
        {
            // Example: a sell row with Amount 1000 yields -1000.
            return row.IsLong() ? row.Amount : -row.Amount;
        }

        public static O2GAccountsTable AccountsTable(this O2GTableManager tableManager)
        {
            // The cast throws if the returned table is not of the expected class.
            return (O2GAccountsTable) tableManager.getTable(O2GTableType.Accounts);
        }

        public static O2GOffersTable OffersTable(this O2GTableManager tableManager)
        {
            return (O2GOffersTable) tableManager.getTable(O2GTableType.Offers);
        }

        public static O2GTradesTable TradesTable(this O2GTableManager tableManager)
        {
            return (O2GTradesTable) tableManager.getTable(O2GTableType.Trades);
        }

        public static O2GClosedTradesTable ClosedTradesTable(this O2GTableManager tableManager)
        {
            return (O2GClosedTradesTable) tableManager.getTable(O2GTableType.ClosedTrades);
        }

        public static O2GOrdersTable OrdersTable(this O2GTableManager tableManager)
        {
            return (O2GOrdersTable) tableManager.getTable(O2GTableType.Orders);
        }

        public static IEnumerable<O2GAccountTableRow> AccountsAsEnumerable(this O2GSession session)
        {
            // None of this body runs until enumeration starts. Each enumeration then builds a
            // fresh iterator, so every pass starts from the first row.
            using (var locker = new TableLocker(session))
            {
                var accountsTable = session.AccountsTable();
                var it = new O2GTableIterator();
                O2GAccountTableRow row;
                // getNextRow fills row and returns false once the table is exhausted, which ends
                // the loop and disposes the locker.
                while (accountsTable.getNextRow(it, out row))
                {
                    yield return row;
                }
            }
        }

        public static IEnumerable<O2GOrderTableRow> OrdersAsEnumerable(this O2GSession session)
        {
            // Same lazy, locked pattern as AccountsAsEnumerable, over the orders table.
            using (var locker = new TableLocker(session))
            {
                var ordersTable = session.OrdersTable();
                var it = new O2GTableIterator();
                O2GOrderTableRow row;
                while (ordersTable.getNextRow(it, out row))
                {
                    yield return row;
                }
            }
        }

        public static IEnumerable<O2GTradeTableRow> TradesAsEnumerable(this O2GSession session)
        {
            // Same pattern over open trades. Rows are yielded while the locker is held.
            using (var locker = new TableLocker(session))
            {
                var tradesTable = session.TradesTable();
                var it = new O2GTableIterator();
                O2GTradeTableRow row;
                while (tradesTable.getNextRow(it, out row))
                {
                    yield return row;
                }
            }
        }

        public static IEnumerable<O2GClosedTradeTableRow> ClosedTradesAsEnumerable(this O2GSession session)
        {
            // Same pattern over closed trades.
            using (var locker = new TableLocker(session))
            {
                var closedTradesTable = session.ClosedTradesTable();
                var it = new O2GTableIterator();
                O2GClosedTradeTableRow row;
                while (closedTradesTable.getNextRow(it, out row))
                {
                    yield return row;
                }
            }
        }

        public static IEnumerable<O2GOfferTableRow> OffersAsEnumerable(this O2GSession session)
        {
            // Same pattern over offers. CalculatePLTicks stops at the first match through
            // FirstOrDefault, which disposes the enumerator and so the locker.
            using (var locker = new TableLocker(session))
            {
                var offersTable = session.OffersTable();
                var it = new O2GTableIterator();
                O2GOfferTableRow row;
                while (offersTable.getNextRow(it, out row))
                {
                    yield return row;
                }
            }
        }
    }
}
