/*
 * Carries one account's balance and margin figures as plain settable properties, with no logic or
 * checks. Most amounts are Double, while counts, the account number and several call fields are
 * Int64.
 */
using System;


namespace Norbefen.ESignal.Plugin.Models
{
    public class NorbefenBalance
    {
        #region Properties

        /// <summary>
        /// The account number is numeric, so any leading zeros are not kept.
        /// </summary>
        public Int64 AccountNumber { get; set; }        

        public string AccountType { get; set; }

        /// <summary>
        /// Double is binary floating point, so cent amounts may not be exact, and sums of them can
        /// drift by tiny fractions.
        /// </summary>
        public Double ClosedProfitAndLoss { get; set; }

        public Double CurrentOptionRequirement { get; set; }

        public Double DividendBalance { get; set; }

        public Double EquityValue { get; set; }

        public Double LongLiquidValue { get; set; }

        public Double LongMarketValue { get; set; }

        public Double MarketValue { get; set; }

        public Double NetValue { get; set; }

        public Double OpenProfitAndLoss { get; set; }

        public Double OptionBuyingPower { get; set; }

        public Double OptionLongValue { get; set; }

        public Double OptionRequirement { get; set; }

        public Double OptionShortValue { get; set; }

        public Double PendingCash { get; set; }

        /// <summary>
        /// This is a count, not an amount, hence the integer type.
        /// </summary>
        public Int64 PendingOrdersCount { get; set; }

        public Double ShortLiquidValue { get; set; }

        public Double ShortMarketValue { get; set; }

        public Double StockBuyingPower { get; set; }

        public Double StockLongValue { get; set; }

        public Double StockShortValue { get; set; }

        public Double UnclearedFunds { get; set; }

        public Double TotalCash { get; set; }        

        public Double TotalEquity { get; set; }

        public Double CashAvailable { get; set; }

        public Double PrevDayCashAvailable { get; set; }

        /// <summary>
        /// FedCall, MaintenanceCall, PreviousMaintenanceCall and SMACallPrevious are Int64, unlike
        /// the Double amounts, so any fractional part has to be dropped when they are filled.
        /// </summary>
        public Int64 FedCall { get; set; }

        public Int64 MaintenanceCall { get; set; }
        
        public Int64 PreviousMaintenanceCall { get; set; }       

        public Double PDTBuyingPower { get; set; }
                
        public Int64 Sweep { get; set; }

        public Int64 SMACallPrevious { get; set; }

        public Double SMA { get; set; }

        public Double SMAChange { get; set; }
               
        #endregion
    }
}
