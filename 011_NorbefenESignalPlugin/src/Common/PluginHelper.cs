/*
 * Translates option symbols between two text forms and copies quote fields into QuoteData. Both
 * ConvertToNorbefenOptionSymbol overloads build root, yyMMdd expiry, C or P, then the strike times
 * 1000 padded to eight digits: one reads a structured symbol, the other parses the "O:" string
 * form. ConvertToESignalOptionSymbol turns that compact form back into the "O:" form. When no day
 * is given, each path takes the first Saturday on or after the 15th. The "O:" form carries a "D"
 * plus day only for non-Saturday expiries, so the two string methods can read each other's output.
 */
using MiroZa.quaviRel.Trading;
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Norbefen.ESignal.Plugin.Models;

namespace Norbefen.ESignal.Plugin.Common
{
    public static class PluginHelper
    {
        #region Public Methods

        // Convert the Symbol model into the API symbol
        public static string ConvertToNorbefenOptionSymbol(IInputSymbol symbol)
        {
            // Anything that is not a stock option yields an empty string rather than a partial
            // symbol.
            if (symbol == null || symbol.VelleMexSymbol.Type != SymbolType.StockOption)
                return string.Empty;

            DateTime expDate;
            if (symbol.VelleMexSymbol.ExpirationDay != 0)
            {
                expDate = new DateTime(symbol.VelleMexSymbol.ExpirationYear, symbol.VelleMexSymbol.ExpirationMonth, symbol.VelleMexSymbol.ExpirationDay);
            }
            else
            {
                // A zero day means only year and month are known. The loop walks forward from the
                // 15th to the first Saturday: in April 2015 the 15th is a Wednesday, so the expiry
                // becomes 2015-04-18.
                DateTime mid = new DateTime(symbol.VelleMexSymbol.ExpirationYear, symbol.VelleMexSymbol.ExpirationMonth, 15);
                while (mid.DayOfWeek != DayOfWeek.Saturday) mid = mid.AddDays(1);
                expDate = mid;
            }

            StringBuilder newSymbol = new StringBuilder();
            newSymbol.Append(symbol.VelleMexSymbol.Root);
            newSymbol.Append(expDate.ToString("yyMMdd"));

            newSymbol.Append(symbol.VelleMexSymbol.OptionIsCall ? "C" : "P");
            // The strike is scaled to thousandths and zero-padded, so 37 becomes 00037000. An
            // April 2015 MSFT call at 37 gives MSFT150418C00037000.
            newSymbol.Append(Convert.ToInt32(symbol.VelleMexSymbol.OptionStrike * 1000d).ToString("D8"));
            return newSymbol.ToString();
        }

        // Convert the Symbol model into the API symbol string
        public static string ConvertToNorbefenOptionSymbol(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
                return string.Empty;

            // Only strings starting with "O:" are parsed; any other non-empty input is returned
            // unchanged.
            if (symbol.Substring(0, 2) != "O:")
                return symbol;

            // The first run of digits marks the two-digit year. The root is everything between
            // "O:" and that run, and the character right after the year is the month code.
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"\d+");
            Match mt = rx.Match(symbol);
            string baseSym = symbol.Substring(2, mt.Index - 2);
            int year = 2000 + Convert.ToInt32(symbol.Substring(mt.Index, 2));

            int month = 1;
            int day = 1;
            string cp = "";
            string sMonthOpt = symbol.Substring(mt.Index + 2, 1);
            // The month code also carries the side: a hit in the call table gives C and a hit in
            // the put table gives P. With no hit, the side stays empty and the month stays
            // January.
            if (TradingConstants.OPTION_CALL_MONTH_CODE_REVERSE.ContainsKey(sMonthOpt))
            {
                cp = "C";
                month = TradingConstants.OPTION_CALL_MONTH_CODE_REVERSE[sMonthOpt];
            }
            else if (TradingConstants.OPTION_PUT_MONTH_CODE_REVERSE.ContainsKey(sMonthOpt))
            {
                cp = "P";
                month = TradingConstants.OPTION_PUT_MONTH_CODE_REVERSE[sMonthOpt];
            }

            // A "D" in the last three characters marks an explicit day, so a suffix D17 gives day
            // 17. Otherwise the first-Saturday-after-the-15th rule rebuilds the day that
            // ConvertToESignalOptionSymbol leaves out.
            if (symbol.Substring(symbol.Length - 3).Contains("D"))
            {
                day = Convert.ToInt32(symbol.Substring(symbol.LastIndexOf('D') + 1));
            }
            else
            {
                DateTime mid = new DateTime(year, month, 15);
                while (mid.DayOfWeek != DayOfWeek.Saturday) mid = mid.AddDays(1);
                day = mid.Day;
            }

            DateTime exp = new DateTime(year, month, day);
            // The strike text starts after the month code and ends at the first "D", if any, so
            // "37.00D17" parses as 37.00 in the invariant culture.
            string sStrike = symbol.Substring(mt.Index + 3);
            Match m = Regex.Match(sStrike, "D");
            double dStrike = 0;
            if (m.Success)
            {
                string s = sStrike.Substring(0, m.Index);
                dStrike = Convert.ToDouble(s, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                dStrike = Convert.ToDouble(sStrike, System.Globalization.CultureInfo.InvariantCulture);
            }

            StringBuilder newSymbol = new StringBuilder();
            newSymbol.Append(baseSym.Trim());
            newSymbol.Append(exp.ToString("yyMMdd"));

            newSymbol.Append(cp);
            newSymbol.Append(Convert.ToInt32(dStrike * 1000d).ToString("D8"));
            return newSymbol.ToString();
        }

        // Get the BaseSymbol - e.g., MSFT150424C37
        public static string GetBaseSymbol(string symbol)
        {
            // Drops the first two characters and returns the text up to the first digit,
            // untrimmed.
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"\d+");
            Match mt = rx.Match(symbol);
            return symbol.Substring(2, mt.Index - 2);
        }

        public static string ConvertToESignalOptionSymbol(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
                return symbol;

            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"\d+");
            Match mt = rx.Match(symbol);

            // Expects the compact form: the first digit run starts a yyMMdd date, followed by one
            // side character and eight strike digits, as in MSFT150418C00037000.
            DateTime expDate = DateTime.ParseExact(symbol.Substring(mt.Index, 6), "yyMMdd", CultureInfo.InvariantCulture);
            string cp = symbol.Substring(mt.Index + 6, 1);

            int execPrice = Convert.ToInt32(symbol.Substring(mt.Index + 7, 8));
            // 00037000 becomes 37000 and then 37.0, which is written below as 37.00.
            double exec = (double)execPrice / 1000;

            StringBuilder newSymbol = new StringBuilder("O:");
            newSymbol.Append(symbol.Substring(0, mt.Index));
            newSymbol.Append(" ");
            newSymbol.Append(expDate.ToString("yy"));

            // The month code table is chosen by side and indexed by expiry month; a side other
            // than P or C appends no code.
            if (cp == "P")
            {
                newSymbol.Append(TradingConstants.OPTION_PUT_MONTH_CODE[expDate.Month]);
            }
            else if (cp == "C")
            {
                newSymbol.Append(TradingConstants.OPTION_CALL_MONTH_CODE[expDate.Month]);
            }
            newSymbol.Append(Convert.ToString(exec.ToString("F2", CultureInfo.InvariantCulture)));

            // Saturday expiries are the default the parser rebuilds on its own, so only other days
            // get "D" plus the day; a Friday the 17th appends D17.
            if (expDate.DayOfWeek != DayOfWeek.Saturday)
            {
                newSymbol.Append('D');
                newSymbol.Append(expDate.Day);
            }
            return newSymbol.ToString();
        }

        // Convert one symbol model to another
        public static QuoteData GetQuoteAsSymbolData(NorbefenQuote quote)
        {
            // The quote's symbol fills both the constructor argument and Id, and sizes and last
            // volume are converted to Int32.
            var symbol = new QuoteData(quote.Symbol)
            {
                AskPrice = quote.Ask,
                AskSize = Convert.ToInt32(quote.AskSize),
                BidPrice = quote.Bid,
                BidSize = Convert.ToInt32(quote.BidSize),
                Id = quote.Symbol,
                TradePrice = quote.Last,
                TradeSize = Convert.ToInt32(quote.LastVolume)
            };

            return symbol;
        }

        #endregion
    }

    
}
