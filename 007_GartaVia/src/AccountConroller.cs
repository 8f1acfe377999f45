/*
 * Hands the broker's accounts to the host as AccountData: SendHistory sends each account and then
 * ends the account history, and SubscribeToUpdates resends an account on each summary change.
 * ToAccountData keys the record by the account's Spec, copies the balance and maps the currency
 * name through a fixed table.
 */
using GF.Api;
using GF.Api.Accounts;
using MiroZa.quaviRel.Trading;
using System.Collections.Generic;

namespace GartaVia
{
    sealed class AccountConroller : BaseController
    {
        /// <summary>
        /// Currency names outside these eight keys give a null Currency rather than an error.
        /// </summary>
        static readonly Dictionary<string, Currency> s_currencies = new Dictionary<string, Currency>
        {
            { "USD", Currency.Dollar }, { "EUR", Currency.Euro }, { "GBP", Currency.UnitedKingdomPound },
            { "INR", Currency.IndianRupee }, { "JPY", Currency.JapaneseYen }, { "ZAR", Currency.SouthAfricanRand },
            { "BRL", Currency.BrazilianReal }, { "RUB", Currency.RussianRuble }
        };

        public AccountConroller(IPluginHost pluginHost, IGFClient gfClient)
            : base(pluginHost, gfClient)
        {
        }

        protected override void SendHistory()
        {
            foreach (var account in m_gfClient.Accounts.Get())
                m_pluginHost.SendAccount(ToAccountData(account));
            m_pluginHost.EndAccountHistory();
        }

        public override void SubscribeToUpdates()
        {
            // The lambda is never detached, and each call adds another one, so subscribing twice
            // sends every change twice.
            m_gfClient.Accounts.AccountSummaryChanged += (client, e) => m_pluginHost.SendAccount(ToAccountData(e.Account));
        }

        static AccountData ToAccountData(Account account)
        {
            Currency currency;
            return new AccountData(account.Spec)
            {
                Balance = account.Balance,
                Currency = s_currencies.TryGetValue(account.Currency.Name, out currency) ? currency : (Currency?)null
            };
        }
    }
}
