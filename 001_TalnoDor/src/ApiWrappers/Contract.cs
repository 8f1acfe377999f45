/*
 * Represents an instrument as a symbol and exchange pair, built from a "symbol.exchange" string,
 * from separate parts or from PnlInfo, and turned back into that string by an implicit conversion.
 */
using System;

namespace TalnoDor.ApiWrappers {
    public sealed class Contract {
        public Contract(com.omnesys.rapi.PnlInfo info)
            : this(info.Symbol, info.Exchange) { }
        public Contract(string symbol) {
            // Only exactly two parts are used: "ES.CME" gives ES and CME, while "ES" or "A.B.C"
            // keeps the whole text as Symbol with a null Exchange, which IsValid rejects.
            string[] args = symbol.Split(s_delimeter);

            if (args.Length == 2) {
                Symbol = args[0];
                Exchange = args[1];
            }
            else {
                Symbol = symbol;
                Exchange = null;
            }
        }
        public Contract(string symbol, string exchange) {
            Symbol = symbol;
            Exchange = exchange;
        }

        public string Exchange { get; }
        public string Symbol { get; }

        public static implicit operator string (Contract c) {
            return c.Symbol + s_delimeter + c.Exchange;
        }

        static char s_delimeter = '.';

        public bool IsValid { get { return !String.IsNullOrWhiteSpace(Exchange) && !String.IsNullOrWhiteSpace(Symbol); } }
    }
}
