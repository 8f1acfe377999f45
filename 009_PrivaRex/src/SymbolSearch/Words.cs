/*
 * Turns an input symbol's description into the word list for the search query. It also supplies
 * the word splitting and common-word removal that relevance scoring uses. MakeWordsForQuery runs
 * the split, add, remove and restrict steps in that order.
 */
namespace PrivaRex.SymbolSearch
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using MiroZa.quaviRel.Trading;

	static class QueryWordsUtils
    {
		public static IEnumerable<string> MakeWordsForQuery(IVelleMexSymbol symbol)
		{
			var query = symbol.Description
				.SplitToWords()
				.WithAdditionalWords(symbol)
				.WithoutCommonWords(symbol)
				.WithRestrictionWords(symbol);
			return query;
		}

		public static IEnumerable<string> SplitToWords(this string value)
		{
			// Uppercases, splits on spaces with empty entries dropped, and removes lone hyphens:
			// "Crude Oil - Futures" gives CRUDE, OIL, FUTURES.
			return value.ToUpper().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(NotPunctuation);
		}

		public static IEnumerable<string> WithoutCommonWords(this IEnumerable<string> queryWords, IVelleMexSymbol symbol)
        {
			// Except also removes duplicate words; the exchange name is then dropped by exact
			// match.
			return queryWords.Except(EsignalDescriptionCommonWordsForSymbolType(symbol.Type))
				.Where(word => word != symbol.ExchangeName);
        }

		static IEnumerable<string> WithAdditionalWords(this IEnumerable<string> sourceQuery, IVelleMexSymbol symbol)
		{
			var result = sourceQuery.ToList();
			if (symbol.Type == SymbolType.Spread)
			{
				if (!result.Contains("SPREAD"))
					result.Add("SPREAD");
			}
			return result;
		}

		static IEnumerable<string> WithRestrictionWords(this IEnumerable<string> sourceQuery, IVelleMexSymbol symbol)
		{
			var restrictionWords = new[] { "BLOCKS", "SETTLEMENT", "COMBINED", "MARKER", "BUTTERFLY", "FINANCIAL", "STRIP", "VARIANCE" };
			var result = sourceQuery.ToList();

			if (symbol.Type != SymbolType.Spread)
			{
				// Non-spread queries exclude spread and calendar results, while spread queries
				// keep them.
				result.Add("NOT SPREAD");
				result.Add("NOT CALENDAR");
			}
			// Each restriction word not already in the list is negated, so a description
			// containing STRIP leaves STRIP unnegated.
			return result.Concat(restrictionWords.Except(result).Select(MakeNegation));
		}

		static string[] EsignalDescriptionCommonWordsForSymbolType(SymbolType symbolType)
		{
			if (symbolType == SymbolType.Future)
				return new[] { "FUTURES" };
			if (symbolType == SymbolType.FutureOption)
				return new[] { "OPTIONS" };
			if (symbolType == SymbolType.Spread)
				return new[] { "FUTURE", "FUTURES" };

			// Only future, future option and spread types have common words, and any other type
			// throws ArgumentOutOfRangeException.
			throw new ArgumentOutOfRangeException();
		}

		static bool NotPunctuation(string word)
		{
			return word != "-";
		}

		static string MakeNegation(string word)
		{
			return "NOT " + word;
		}
	}

	enum Months
	{
		None = 0,
		January = 1,
		February = 2,
		March = 3,
		April = 4,
		May = 5,
		June = 6,
		July = 7,
		August = 8,
		September = 9,
		October = 10,
		November = 11,
		December = 12
	}
}
