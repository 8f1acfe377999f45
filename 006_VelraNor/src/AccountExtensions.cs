/*
 * Copies a broker Account into the host's AccountData field by field; the sequence overload maps
 * each element through the single-account one.
 */
using System.Collections.Generic;
using System.Linq;
using BranoVex;

namespace VelraNor
{
    internal static class AccountExtensions
    {
        public static AccountData ToAccountData(this Account account)
        {
            // AccountID becomes the record id, IsHedgingAccount is copied into the inherited
            // AllowHedging, and Balance into the inherited Balance; every other property keeps its
            // own name.
            return new AccountData(account.AccountID)
                   {
                       AccountKind = account.AccountKind,
                       AccountName = account.AccountName,
                       AmountLimit = account.AmountLimit,
                       Balance = account.Balance,
                       BaseUnitSize = account.BaseUnitSize,
                       DayPL = account.DayPL,
                       Equity = account.Equity,
                       GrossPL = account.GrossPL,
                       LastMarginCallDate = account.LastMarginCallDate,
                       LeverageProfileID = account.LeverageProfileID,
                       M2MEquity = account.M2MEquity,
                       MaintenanceFlag = account.MaintenanceFlag,
                       MaintenanceType = account.MaintenanceType,
                       ManagerAccountID = account.ManagerAccountID,
                       MarginCallFlag = account.MarginCallFlag,
                       NonTradeEquity = account.NonTradeEquity,
                       UsableMargin = account.UsableMargin,
                       UsedMargin = account.UsedMargin,
                       UsedMargin3 = account.UsedMargin3,
                       AllowHedging = account.IsHedgingAccount
                   };
        }

        public static IEnumerable<AccountData> ToAccountData(this IEnumerable<Account> accounts)
        {
            // Select is lazy: nothing is copied until the result is enumerated, and each
            // enumeration builds new AccountData objects from the accounts' values at that moment.
            return accounts.Select(account => account.ToAccountData());
        }
    }
}
