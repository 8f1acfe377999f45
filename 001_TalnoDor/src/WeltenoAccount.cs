/*
 * Turns an account and its latest P&L into the host's AccountData, extended with custom fields for
 * FCM, broker, risk status, limits and P&L. Account keeps the AccountInfo from the account list
 * and the PnlInfo set on updates. ToAccountData builds a new object on each call from both,
 * turning NaN amounts into zero.
 */
using MiroZa.quaviRel.Trading.Attributes;
using com.omnesys.rapi;
using MiroZa.quaviRel.Trading;

namespace TalnoDor
{
    /// <summary>
    /// Derives from the host's AccountData, so objects built by ToAccountData can be passed
    /// wherever the base type is expected, as in AccountsController.
    /// </summary>
    class AccountData : MiroZa.quaviRel.Trading.AccountData
    {
        public AccountData(string id) : base(id) { }

        [CustomField("FCM", "FCM")]
        public string FCM { get; set; }

        [CustomField("Broker", "Broker")]
        public string Broker { get; set; }

        [CustomField("Status", "Status")]
        public string Status { get; set; }

        [CustomField("Algorithm", "Algorithm")]
        public string Algorithm { get; set; }

        /// <summary>
        /// Filled from RmsInfo.CashOnHand.
        /// </summary>
        [CustomField("CacheOnHand", "Cache on hand", Format = FormatType.Currency)]
        public double CacheOnHand { get; set; }

        [CustomField("OpenPL", "Open PL")]
        public double OpenPL { get; set; }

        [CustomField("ClosedPL", "Closed PL")]
        public double ClosedPL { get; set; }

        /// <summary>
        /// Filled from RmsInfo.MinMarginBalance.
        /// </summary>
        [CustomField("MarginBalance", "Margin Balance")]
        public double MarginBalance { get; set; }

        [CustomField("Commission", "Commission", Format = FormatType.Currency)]
        public double Commission { get; set; }

        [CustomField("MinBalance", "Min Balance", Format = FormatType.Currency)]
        public double MinBalance { get; set; }

        [CustomField("LossLimit", "Loss Limit")]
        public double LossLimit { get; set; }

        [CustomField("BuyLimit", "Buy Limit")]
        public int BuyLimit { get; set; }

        [CustomField("SellLimit", "Sell Limit")]
        public int SellLimit { get; set; }

        /// <summary>
        /// Filled from RmsInfo.MaxOrderQty.
        /// </summary>
        [CustomField("OrderLimit", "Order Limit")]
        public int OrderLimit { get; set; }
    }

    class Account
    {
        public Account(AccountInfo accountInfo)
        {
            AccountInfo = accountInfo;
        }

        public AccountInfo AccountInfo { get; set; }
        public PnlInfo PnlInfo { get; set; }

        public AccountData ToAccountData()
        {
            AccountData accountData = new AccountData(AccountInfo.AccountId);
            // A blank or whitespace id leaves FCM or Broker at null instead of copying the blank
            // text.
            if (!string.IsNullOrWhiteSpace(AccountInfo.FcmId))
            {
                accountData.FCM = AccountInfo.FcmId;
            }
            if (!string.IsNullOrWhiteSpace(AccountInfo.IbId))
            {
                accountData.Broker = AccountInfo.IbId;
            }
            // RmsInfo is read without a null check, so each account must carry it or this call
            // throws.
            accountData.Status = AccountInfo.RmsInfo.Status;
            accountData.Algorithm = AccountInfo.RmsInfo.Algorithm;
            accountData.CacheOnHand = ZeroIfNan(AccountInfo.RmsInfo.CashOnHand);
            // Before the first P&L update, Balance, OpenPL and ClosedPL keep their default values
            // while the risk fields are still filled.
            if (PnlInfo != null)
            {
                accountData.Balance = ZeroIfNan(PnlInfo.AccountBalance);
                accountData.OpenPL = ZeroIfNan(PnlInfo.OpenPnl);
                accountData.ClosedPL = ZeroIfNan(PnlInfo.ClosedPnl);
            }
            accountData.MarginBalance = ZeroIfNan(AccountInfo.RmsInfo.MinMarginBalance);
            accountData.Commission = ZeroIfNan(AccountInfo.RmsInfo.CommissionFillRate);
            accountData.MinBalance = ZeroIfNan(AccountInfo.RmsInfo.MinAccountBalance);
            accountData.LossLimit = ZeroIfNan(AccountInfo.RmsInfo.LossLimit);
            // The integer limits are copied as is, with no NaN case to handle.
            accountData.BuyLimit = AccountInfo.RmsInfo.BuyLimit;
            accountData.SellLimit = AccountInfo.RmsInfo.SellLimit;
            accountData.OrderLimit = AccountInfo.RmsInfo.MaxOrderQty;
            return accountData;
        }

        /// <summary>
        /// NaN becomes 0.0, e.g. a NaN OpenPnl shows as 0. Infinities and negative amounts pass
        /// through unchanged.
        /// </summary>
        double ZeroIfNan(double value)
        {
            if (double.IsNaN(value))
            {
                return 0.0;
            }
            return value;
        }
    }
}
