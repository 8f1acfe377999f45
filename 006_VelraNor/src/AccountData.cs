/*
 * Extends the host's account record with broker-specific values, each tagged with CustomField
 * carrying a key and a display label, and for some a date or currency format. AccountExtensions
 * fills every property here from a broker Account, together with the inherited Balance and
 * AllowHedging. The key on AmountLimit is "AccountLimit", not the property name.
 */
using System;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;

namespace VelraNor
{
    public sealed class AccountData : MiroZa.quaviRel.Trading.AccountData
    {
        [CustomField("AccountName", "Account Name")]
        public string AccountName { get; set; }

        [CustomField("AccountKind", "Account Kind")]
        public string AccountKind { get; set; }

        [CustomField("AccountLimit", "Account Limit")]
        public int AmountLimit { get; set; }

        [CustomField("BaseUnitSize", "Base Unit Size")]
        public int BaseUnitSize { get; set; }

        [CustomField("LastMarginCallDate", "Last Margin Call Date", Format = FormatType.Date)]
        public DateTime LastMarginCallDate { get; set; }

        [CustomField("LeverageProfileID", "Leverage Profile ID")]
        public string LeverageProfileID { get; set; }

        [CustomField("M2MEquity", "M2M Equity")]
        public double M2MEquity { get; set; }

        [CustomField("MaintenanceFlag", "Maintenance Flag")]
        public string MaintenanceFlag { get; set; }

        [CustomField("MaintenanceType", "Maintenance Type")]
        public string MaintenanceType { get; set; }

        [CustomField("ManagerAccountID", "Manager Account ID")]
        public string ManagerAccountID { get; set; }

        [CustomField("MarginCallFlag", "Margin Call Flag")]
        public string MarginCallFlag { get; set; }

        [CustomField("NonTradeEquity", "Non Trade Equity")]
        public double NonTradeEquity { get; set; }

        /// <summary>
        /// Only UsedMargin, UsedMargin3 and UsableMargin carry the Currency format, and only
        /// LastMarginCallDate the Date format; the other fields leave Format at the attribute's
        /// default.
        /// </summary>
        [CustomField("UsedMargin", "Used Margin", Format = FormatType.Currency)]
        public double UsedMargin { get; set; }

        [CustomField("UsedMargin3", "Used Margin 3", Format = FormatType.Currency)]
        public double UsedMargin3 { get; set; }

        [CustomField("DayPL", "Day PL")]
        public double DayPL { get; set; }

        [CustomField("Equity", "Equity")]
        public double Equity { get; set; }

        [CustomField("GrossPL", "Gross PL")]
        public double GrossPL { get; set; }

        [CustomField("UsableMargin", "Usable Margin", Format = FormatType.Currency)]
        public double UsableMargin { get; set; }

        /// <summary>
        /// The id is the broker's AccountID, the same value OrderExtensions puts in front of broker
        /// order ids to build host order ids.
        /// </summary>
        public AccountData(string id) : base(id)
        {
        }
    }
}
