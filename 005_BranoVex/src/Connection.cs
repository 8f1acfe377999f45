/*
 * Wraps a logged-in trading session for its lifetime. The constructor first builds the symbol
 * list, then one Account per accounts table row, since each Account needs that list. It then
 * subscribes to offer changes and to session status. Offer changes are posted to the
 * synchronization context captured at construction and raised there as QuoteUpdated. A lost or
 * disconnected session is also handled on that context, by logging out and calling the disconnect
 * callback. Dispose releases the accounts and logs out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using BranoVex.Extensions;
using fxcore2;
using log4net;

namespace BranoVex
{
    public sealed class Connection : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Connection));

        /// <summary>
        /// Keyed by account ID, so a repeated ID replaces the earlier Account.
        /// </summary>
        private readonly IDictionary<string, Account> accounts = new Dictionary<string, Account>();
        private readonly O2GSession session;
        private readonly Action onConnectionDisconnected;
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;
        private bool disconnectHandled;

        public ReadOnlyCollection<Account> Accounts
        {
            // Returns a fresh snapshot on each read, so callers cannot change the dictionary.
            get { return accounts.Values.ToList().AsReadOnly(); }
        }

        public ReadOnlyCollection<SymbolDescription> Symbols { get; private set; }

        public event EventHandler<QuoteUpdatedEventArgs> QuoteUpdated = (e, o) => { };

        public Connection(O2GSession session, Action onConnectionDisconnected)
        {
            this.session = session;
            this.onConnectionDisconnected = onConnectionDisconnected;

            InitSymbols();
            InitAccounts();
            SubscribeOnQuote();

            session.SessionStatusChanged += OnSessionStatusChanged;
        }

        public void Dispose()
        {
            session.SessionStatusChanged -= OnSessionStatusChanged;
            session.OffersTable().RowChanged -= OnRowChanged;
            // Each Account detaches its own table handler and disposes its storages before the
            // dictionary is cleared and the session logs out.
            foreach (var account in Accounts)
            {
                account.Dispose();
            }

            accounts.Clear();
            
            session.logout();
        }

        private void OnSessionStatusChanged(object sender, SessionStatusEventArgs eventArgs)
        {
            log.InfoFormat("OnSessionStatusChanged {0}", eventArgs.SessionStatus);

            // Only SESSION_LOST and DISCONNECTED end the connection. Other statuses are only
            // logged.
            if (eventArgs.SessionStatus != O2GSessionStatusCode.SESSION_LOST &&
                eventArgs.SessionStatus != O2GSessionStatusCode.DISCONNECTED)
            {
                return;
            }

            synchronizationContext.Post(
                state =>
                    {
                        if (disconnectHandled)
                        {
                            return;
                        }

                        disconnectHandled = true;
                        // Detaching first keeps a later status change from calling the disconnect
                        // callback a second time.
                        session.SessionStatusChanged -= OnSessionStatusChanged;
                        session.logout();
                        onConnectionDisconnected();
                    },
                null);
        }

        public void RaiseQuoteUpdate(string symbol)
        {
            // Returns without raising the event when no offer has that instrument, and
            // SingleOrDefault throws if more than one does. Unlike table changes, this raises
            // QuoteUpdated on the calling thread.
            var offer = session.OffersAsEnumerable().SingleOrDefault(row => row.Instrument == symbol);

            if (offer == null)
            {
                return;
            }

            RaiseQuoteUpdate(offer);
        }

        private void InitSymbols()
        {
            // PriceScale is 10 raised to the offer's digits, so 5 digits give 100000.
            // BigPointValue is the pip cost per base unit divided by the point size. For pip cost
            // 0.1, base unit 1000 and point size 0.0001, it is 0.0001 × 10000 = 1. The base unit
            // size for every symbol comes from the first account row.
            var symbols = from row in session.OffersAsEnumerable()
                          let ticksPerPriceUnit = (int)Math.Round(Math.Pow(10, row.Digits))
                          let firstAccount = session.AccountsTable().getRow(0)
                          let lotSize = GetBaseUnitSize(row, firstAccount)
                          select new SymbolDescription { 
                                                             Symbol = row.Instrument
                                                           , MinMovement = 1
                                                           , PriceScale = ticksPerPriceUnit
                                                           , BigPointValue = (row.PipCost / lotSize) * (1 / row.PointSize)
                                                           , InstrumentType = row.InstrumentType.ToInstrumentType()
                                                           , TradingOpened = row.TradingStatus == "O"
                                                           , OfferId = row.OfferID
                                                        };

            Symbols = symbols.ToList().AsReadOnly();

            log.InfoMessage("InitSymbols", Symbols);
        }

        private int GetBaseUnitSize(O2GOfferRow row, O2GAccountRow firstAccount)
        {
            return session.getLoginRules().getTradingSettingsProvider().getBaseUnitSize(row.Instrument, firstAccount);
        }

        private void InitAccounts()
        {
            var accountsTable = session.AccountsTable();
            // Rows are read by index, and AddAccount skips null rows.
            for (var i = 0; i < accountsTable.Count; i++)
            {
                AddAccount(accountsTable.getRow(i));
            }
        }

        private void SubscribeOnQuote()
        {
            session.OffersTable().RowChanged += OnRowChanged;
        }

        private void OnRowChanged(object sender, RowEventArgs rowEventArgs)
        {
            // Runs on the offers table's thread. The cast goes through the table row type to reach
            // O2GOfferRow, and the event then fires on the captured context.
            synchronizationContext.Post(state => RaiseQuoteUpdate((O2GOfferRow)(O2GOfferTableRow)rowEventArgs.RowData), null);
        }

        private void RaiseQuoteUpdate(O2GOfferRow row)
        {
            QuoteUpdated(this, new QuoteUpdatedEventArgs(row));
        }

        private void AddAccount(O2GAccountTableRow jalmerexAccount)
        {
            if (jalmerexAccount == null)
            {
                return;
            }

            var account = new Account(session, jalmerexAccount, Symbols);

            accounts[jalmerexAccount.AccountID] = account;
        }
    }
}
