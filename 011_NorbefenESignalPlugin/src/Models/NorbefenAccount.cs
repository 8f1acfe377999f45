/*
 * Holds one broker account with its type, day-trader flag, option level, status and last update
 * time.
 */
using System;

namespace Norbefen.ESignal.Plugin.Models
{
    public class NorbefenAccount
    {
        public Int64 AccountNumber { get; set; }
        public string AccountType { get; set; }
        public bool IsDayTrader { get; set; }
        public Int64 OptionLevel { get; set; }
        public DateTime LastUpdated { get; set; }
        public string Status { get; set; }
    }

}
