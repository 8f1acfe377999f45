/*
 * Mirrors one row of the trading API's accounts table as a read-only object and keeps it current.
 * The constructor copies the row's fields, picks position and order storages for the account, and
 * subscribes to the accounts table. Each change for this account ID is posted to the
 * synchronization context captured at construction. There the fields are copied again and
 * AccountChanged is raised. Dispose detaches that handler and disposes both storages.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using BranoVex.Extensions;
using fxcore2;
using log4net;

namespace BranoVex
{
    public sealed class Account : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Account));

        private readonly O2GSession session;
        /// <summary>
        /// Captured from the constructing thread. The object must be created on a thread that has a
        /// context, such as a UI thread, because change handling posts through it.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;
        private readonly IPositionsStorageInternal positionsStorage;
        private readonly IOrdersStorage ordersStorage;

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event EventHandler<AccountChangedEventArgs> AccountChanged = (e, o) => { };

        public string AccountID { get; private set; }

        public string AccountName { get; private set; }

        public string AccountKind { get; private set; }

        public int AmountLimit { get; private set; }

        public double Balance { get; private set; }

        public int BaseUnitSize { get; private set; }

        public DateTime LastMarginCallDate { get; private set; }

        public string LeverageProfileID { get; private set; }

        public double M2MEquity { get; private set; }

        public string MaintenanceFlag { get; private set; }

        public string MaintenanceType { get; private set; }

        public string ManagerAccountID { get; private set; }

        public string MarginCallFlag { get; private set; }

        public double NonTradeEquity { get; private set; }

        public double UsedMargin { get; private set; }

        public double UsedMargin3 { get; private set; }

        public double DayPL { get; private set; }

        public double Equity { get; private set; }

        public double GrossPL { get; private set; }

        public double UsableMargin { get; private set; }

        public IPositionsStorage PositionsStorage { get { return positionsStorage; } }

        public IOrdersStorage OrdersStorage { get { return ordersStorage; } }

        public bool IsHedgingAccount
        {
            get
            {
                // Asked from the session on every read rather than cached.
                return session.IsHedgingAccount(AccountID);
            }
        }

        public bool IsManagedPAMMAccount
        {
            get
            {
                // Account kind "38" makes the factory methods below return the ManagedPAMMAccount
                // storages.
                return AccountKind == "38";
            }
        }

        public Account(O2GSession session, O2GAccountTableRow jalmerexAccount, ReadOnlyCollection<SymbolDescription> symbols)
        {
            this.session = session;

            // AccountID and AccountKind must be set before the storages are created, because the
            // factory methods read IsManagedPAMMAccount and IsHedgingAccount.
            AccountID = jalmerexAccount.AccountID;
            AccountKind = jalmerexAccount.AccountKind;

            positionsStorage = CreatePositionStorage(symbols);
            ordersStorage = CreateOrderStorage(symbols);

            session.AccountsTable().RowChanged += OnAccountChanged;

            UpdateFields(jalmerexAccount);
        }

        public void Dispose()
        {
            session.AccountsTable().RowChanged -= OnAccountChanged;
            positionsStorage.Dispose();
            ordersStorage.Dispose();
        }

        private IOrdersStorage CreateOrderStorage(ReadOnlyCollection<SymbolDescription> symbols)
        {
            if (IsManagedPAMMAccount)
            {
                return new ManagedPAMMAccountOrdersStorage();
            }

            return new OrdersStorage(session, AccountID, symbols);
        }

        /// <summary>
        /// Choice order: the ManagedPAMMAccount kind wins over hedging, and only the remaining
        /// accounts get the plain PositionsStorage.
        /// </summary>
        private IPositionsStorageInternal CreatePositionStorage(ReadOnlyCollection<SymbolDescription> symbols)
        {
            if (IsManagedPAMMAccount)
            {
                return new ManagedPAMMAccountPositionsStorage();
            }

            if (IsHedgingAccount)
            {
                return new HedgingPositionStorage(session, AccountID, symbols);
            }

            return new PositionsStorage(session, AccountID, symbols);
        }

        private void OnAccountChanged(object sender, RowEventArgs rowEventArgs)
        {
            var jalmerexAccount = ((O2GAccountTableRow)rowEventArgs.RowData);
            // The accounts table raises changes for every account on the session, so rows for
            // other accounts are ignored.
            if (jalmerexAccount.AccountID != AccountID)
            {
                return;
            }

            // The event arrives on the API's thread. Posting moves the field update and the
            // AccountChanged event onto the captured context.
            synchronizationContext.Post(state => HandleAccountChange(jalmerexAccount), null);
        }

        private void HandleAccountChange(O2GAccountTableRow jalmerexAccount)
        {
            // Fields are refreshed before the event fires, so handlers read the new values.
            UpdateFields(jalmerexAccount);
            AccountChanged(this, new AccountChangedEventArgs { Account = this });
        }

        private void UpdateFields(O2GAccountTableRow jalmerexAccount)
        {
            // Logs the raw row through the two-entry debug helper before copying it.
            log.DebugMessage("UpdateFields", jalmerexAccount);

            AccountName = jalmerexAccount.AccountName;
            AmountLimit = jalmerexAccount.AmountLimit;
            Balance = jalmerexAccount.Balance;
            BaseUnitSize = jalmerexAccount.BaseUnitSize;
            LastMarginCallDate = jalmerexAccount.LastMarginCallDate;
            LeverageProfileID = jalmerexAccount.LeverageProfileID;
            M2MEquity = jalmerexAccount.M2MEquity;
            // The boolean flag is stored as the text "Yes" or "No".
            MaintenanceFlag = jalmerexAccount.MaintenanceFlag ? "Yes" : "No";
            MaintenanceType = jalmerexAccount.MaintenanceType;
            ManagerAccountID = jalmerexAccount.ManagerAccountID;
            MarginCallFlag = jalmerexAccount.MarginCallFlag;
            NonTradeEquity = jalmerexAccount.NonTradeEquity;
            UsedMargin = jalmerexAccount.UsedMargin;
            UsedMargin3 = jalmerexAccount.UsedMargin3;
            DayPL = jalmerexAccount.DayPL;
            Equity = jalmerexAccount.Equity;
            GrossPL = jalmerexAccount.GrossPL;
            UsableMargin = jalmerexAccount.UsableMargin;
        }
    }
}
