/*
 * Keeps the shared Connection.Accounts map in step with account lists and P&L updates, and pushes
 * account data to the plugin host. The list handler fills the map. The P&L handler looks an
 * account up by id, stores the P&L on it and sends only that account. UpdateAccounts resends every
 * stored account.
 */
using System.Linq;
using com.omnesys.rapi;
using MiroZa.quaviRel.Trading;
using TalnoDor.ApiWrappers;
using AccountData = MiroZa.quaviRel.Trading.AccountData;

namespace TalnoDor
{
    class AccountsController
    {
		private IPluginHost m_pluginHost;

		public AccountsController(IPluginHost pluginHost)
        {
            m_pluginHost = pluginHost;
        }

        public void AccountsListReceived(AccountListInfo info)
        {
            foreach(AccountInfo accountInfo in info.Accounts)
            {
                // Dictionary.Add throws on a repeated account id, so a second list that repeats
                // known accounts fails unless Connection.Reset cleared the map first.
                Connection.Accounts.Add(accountInfo.AccountId, new Account(accountInfo));
            }
        }

        public void OnAccountPnlUpdate(PnlInfo info)
        {
            // The indexer throws KeyNotFoundException if no account list has added this id yet.
            var account = Connection.Accounts[info.Account.AccountId];
            account.PnlInfo = info;
            m_pluginHost.SendAccount(account.ToAccountData());
        }

        public void SubscribeOnAccountsUpdates()
        {
            var requestClient = WeltenoApiConnector.instance();
            requestClient.SubscribeOnAccountsUpdates();
        }

		public void UpdateAccounts()
        {
            m_pluginHost.SendAccounts(Connection.Accounts.Select((account) => { return account.Value.ToAccountData(); }));
        }
    }
}
