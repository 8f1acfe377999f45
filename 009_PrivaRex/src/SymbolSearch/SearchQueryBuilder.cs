/*
 * Builds the NameValueCollection that SymbolSearch.Query sends as its query string. The symbol
 * overload turns the description into search words and then merges an optional exchange filter and
 * type-specific filters for futures, future options or spreads. The string overload yields only
 * the encoded search text and a row count.
 */
namespace PrivaRex.SymbolSearch
{
	using System;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Web;
	using MiroZa.quaviRel.Trading;

	static class SearchQueryBuilder
    {
		const string searchKey = "s";
	    const string rowsKey = "rows";

        const string monthFilterKey = "filter.month";
        const string yearFilterKey = "filter.year";
		const string typeFilterKey = "filter.type";
        const string strikeFilterKey = "filter.strike";

		const string optionTypeFilterKey = "filter.optiontype";
		const string exchangeFilterKey = "filter.exchange";

		public static NameValueCollection PrepareQuery(IVelleMexSymbol symbol)
		{
			var words = string.Join(" ", QueryWordsUtils.MakeWordsForQuery(symbol));
			var query = PrepareQuery(words);
			// Add(NameValueCollection) copies every entry, so an empty exchange filter adds
			// nothing.
			query.Add(ExchangeFilter(symbol));
			// Other symbol types throw ArgumentOutOfRangeException here, and MapSymbolFrom catches
			// it.
			query.Add(SymbolTypeSepecificFilters(symbol));
			return query;
		}

        public static NameValueCollection PrepareQuery(string searchString)
        {
            var query = new NameValueCollection
	        {
		        {searchKey,  HttpUtility.UrlEncode(searchString)},
				{rowsKey,  "10000" }
	        };
	        return query;
        }

        static NameValueCollection ExchangeFilter(IVelleMexSymbol symbol)
        {
	        var quareviaExchange = ExchangesMap.MapEsingalExchangeToQUAREVIAExchange(symbol.ExchangeName);
	        return quareviaExchange == null ? new NameValueCollection() : new NameValueCollection
	        {
	            {exchangeFilterKey, quareviaExchange}
	        };
        }

		static NameValueCollection SymbolTypeSepecificFilters(IVelleMexSymbol symbol)
        {
			if (symbol.Type == SymbolType.Future)
                {
				return FuturesSpecificFilters(symbol);
				}
			if (symbol.Type == SymbolType.FutureOption)
				{
				return FutureOptionSpecificFilters(symbol);
			}
			if (symbol.Type == SymbolType.Spread)
			{
				return FutureSpreadSpecificFilters(symbol);
			}
			throw new ArgumentOutOfRangeException("symbol");
        }

        /// <summary>
        /// Only the first leg's month and year filter a spread.
        /// </summary>
        static NameValueCollection FutureSpreadSpecificFilters(IVelleMexSymbol symbol)
		{
			return new NameValueCollection
			{
				{typeFilterKey, "Spread"},
				FiltersForSymbolWithExpiration(symbol.Legs.First().ExpirationMonth, symbol.Legs.First().ExpirationYear)
			};
		}

        static NameValueCollection FutureOptionSpecificFilters(IVelleMexSymbol symbol)
        {
			return new NameValueCollection
			{
				{typeFilterKey, "Future Option"},
				{optionTypeFilterKey, symbol.OptionIsCall ? "Call" : "Put"},
				{strikeFilterKey, symbol.OptionStrike.ToString("F6", System.Globalization.CultureInfo.InvariantCulture)},
				FiltersForSymbolWithExpiration(symbol.ExpirationMonth, symbol.ExpirationYear)
			};
        }

        static NameValueCollection FuturesSpecificFilters(IVelleMexSymbol symbol)
        {
            return new NameValueCollection
			    {
				    {typeFilterKey, "Future"},
				    FiltersForSymbolWithExpiration(symbol.ExpirationMonth, symbol.ExpirationYear)
			    };
        }

		/// <summary>
		/// Month 3 becomes "March" and 0 becomes "None"; a value outside the enum's range is
		/// written as its number.
		/// </summary>
		static NameValueCollection FiltersForSymbolWithExpiration(int expirationMonth, int expirationYear)
		{
			return new NameValueCollection
			{
				{monthFilterKey, ((Months)(expirationMonth)).ToString()},
				{yearFilterKey, expirationYear.ToString(System.Globalization.CultureInfo.InvariantCulture)}
			};
		}
	}
}
