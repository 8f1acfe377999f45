/*
 * Session-level helpers that reach the trading tables through the table manager, check account
 * maintenance type and connection readiness, and strip an error-code prefix from error text. The
 * table accessors delegate to the table-manager extensions, and IsHedgingAccount reads rows
 * through the locking enumerator in TablesExtensions.
 */
using System.Linq;
using System.Text.RegularExpressions;
using fxcore2;

namespace BranoVex.Extensions
{
    internal static class SessionExtensions
    {
        public static O2GAccountsTable AccountsTable(this O2GSession session)
        {
            return session.getTableManager().AccountsTable();
        }

        public static O2GOffersTable OffersTable(this O2GSession session)
        {
            return session.getTableManager().OffersTable();
        }

        public static O2GTradesTable TradesTable(this O2GSession session)
        {
            return session.getTableManager().TradesTable();
        }

        public static O2GClosedTradesTable ClosedTradesTable(this O2GSession session)
        {
            return session.getTableManager().ClosedTradesTable();
        }

        public static O2GOrdersTable OrdersTable(this O2GSession session)
        {
            return session.getTableManager().OrdersTable();
        }

        public static bool IsHedgingAccount(this O2GSession session, string accountId)
        {
            // SingleOrDefault throws if two rows share the account ID. It also reads every row, so
            // the enumerator's locker is disposed before returning.
            var accountRow = session.AccountsAsEnumerable().SingleOrDefault(r => r.AccountID == accountId);
            // An unknown account ID also yields true.
            return accountRow == null || accountRow.MaintenanceType == "Y";
        }

        public static bool Connected(this O2GSession session)
        {
            // Both are required: a connected session whose tables have not finished loading still
            // reports false.
            return session.getSessionStatus() == O2GSessionStatusCode.Connected &&
                   session.getTableManager().getStatus() == O2GTableManagerStatus.TablesLoaded;
        }

        /// <summary>
        /// Captures the text after an "ORA-" prefix with five digits, a colon and a space.
        /// </summary>
        private static readonly Regex regex = new Regex("ORA-\\d{5}: (?<message>.*)");

        public static string ParseJalmerexErrorMessage(this string error)
        {
            // Example: "ORA-20001: Insufficient funds" returns "Insufficient funds". Text without
            // the prefix is returned unchanged.
            var match = regex.Match(error);
            return match.Success ? match.Groups["message"].ToString() : error;
        }
    }
}
