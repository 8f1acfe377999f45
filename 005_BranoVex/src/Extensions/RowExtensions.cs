/*
 * Reads the coded fields of the API's rows: the instrument type number, the order type code
 * (OM, LE, SE open at market, limit, stop; CM, L, S close a trade likewise), the order status
 * letter, and the order's rate as a limit or stop price.
 */
using System;
using fxcore2;

namespace BranoVex.Extensions
{
    internal static class RowExtensions
    {
        public static InstrumentType ToInstrumentType(this int instrumentType)
        {
            switch (instrumentType)
            {
                case 1: return InstrumentType.Forex;
                case 2: return InstrumentType.Indices;
                case 3: return InstrumentType.Commodities;
                case 4: return InstrumentType.Treasuries;
                case 5: return InstrumentType.Bullion;
                case 6: return InstrumentType.Shares;
                case 7: return InstrumentType.Cryptocurrency;
                case 8: return InstrumentType.CFD;
                default: return InstrumentType.Unknown;
            }
        }

        /// <summary>Throws ArgumentException for an unknown code, so Order ignores such an update.</summary>
        public static OrderType ToOrderType(this string type)
        {
            switch (type)
            {
                case "OM":
                case "CM":
                    return OrderType.Market;
                case "LE":
                case "L":
                    return OrderType.Limit;
                case "SE":
                case "S":
                    return OrderType.Stop;
                default:
                    throw new ArgumentException("Unknown order type: " + type, "type");
            }
        }

        public static bool ToOpen(this string type)
        {
            return type == "OM" || type == "LE" || type == "SE";
        }

        public static OrderState ToOrderState(this string status)
        {
            switch (status)
            {
                case "W": return OrderState.Waiting;
                case "P": return OrderState.InProcess;
                case "I": return OrderState.DealerIntervention;
                case "Q": return OrderState.Requoted;
                case "U": return OrderState.PendingCalculated;
                case "E": return OrderState.Executing;
                case "S": return OrderState.PendingCancelled;
                case "C": return OrderState.Cancelled;
                case "R": return OrderState.Rejected;
                case "T": return OrderState.Expired;
                case "F": return OrderState.Executed;
                default: return OrderState.NotAvailable;
            }
        }

        public static double? LimitPrice(this O2GOrderRow row)
        {
            return row.Type.ToOrderType() == OrderType.Limit ? row.Rate : (double?)null;
        }

        public static double? StopPrice(this O2GOrderRow row)
        {
            return row.Type.ToOrderType() == OrderType.Stop ? row.Rate : (double?)null;
        }
    }
}
