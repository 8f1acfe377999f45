/*
 * Converts one parsed balance into the host platform's account record and adds four nullable
 * currency fields as extra display columns. getDataAsPluginData is the only entry point. It copies
 * the account number as the id, takes the cash and equity totals, and picks where buying power
 * comes from according to the account type.
 */
using System;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;
using Norbefen.ESignal.Plugin.Models;

namespace Norbefen.ESignal.Plugin.Extensions
{
    public sealed class PluginAccountData : AccountData
    {
        public PluginAccountData(string Id) : base(Id)
        { }

        /// <summary>
        /// Each CustomField gives a column id, its display label and currency formatting.
        /// </summary>
        [CustomField("Account_Value_Total", "Total Account Value", Format = FormatType.Currency)]
        public double? TotalAccountValue { get; set; }

        [CustomField("Account_Value_Cash", "Cash Balance", Format = FormatType.Currency)]
        public double? CashBalance { get; set; }

        [CustomField("BuyingPower_Option", "Opt Buying Power", Format = FormatType.Currency)]
        public double? OptionBuyingPower { get; set; }

        [CustomField("BuyingPower_Stock", "Stock Buying Power", Format = FormatType.Currency)]
        public double? StockBuyingPower { get; set; }

        public static PluginAccountData getDataAsPluginData(NorbefenBalance norbefenBalance)
        {
            // The id string goes to the base constructor and is written to Id again, both times
            // from the same account number.
            PluginAccountData pluginAccountData = new PluginAccountData(System.Convert.ToString(norbefenBalance.AccountNumber));

            pluginAccountData.Id = System.Convert.ToString(norbefenBalance.AccountNumber);
            // Balance and CashBalance both take TotalCash, and the currency is always USD.
            pluginAccountData.Balance = norbefenBalance.TotalCash;
            pluginAccountData.Currency = MiroZa.quaviRel.Trading.Currency.Dollar;
            pluginAccountData.TotalAccountValue = norbefenBalance.TotalEquity;
            pluginAccountData.CashBalance = norbefenBalance.TotalCash;
            
            // The type match is exact and case-sensitive. Margin supplies both buying powers; cash
            // uses CashAvailable for stock and leaves the option figure null; pdt fills stock
            // only; any other type leaves both null.
            if (norbefenBalance.AccountType == "margin")
            {
                pluginAccountData.OptionBuyingPower = norbefenBalance.OptionBuyingPower;
                pluginAccountData.StockBuyingPower = norbefenBalance.StockBuyingPower;
            } 
            else if (norbefenBalance.AccountType == "cash")
            {                
                pluginAccountData.StockBuyingPower = norbefenBalance.CashAvailable;
            } 
            else if (norbefenBalance.AccountType == "pdt")
            {
                pluginAccountData.StockBuyingPower = norbefenBalance.StockBuyingPower;
            }

            return pluginAccountData;
        }
    }
}
