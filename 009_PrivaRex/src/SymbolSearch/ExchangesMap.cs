/*
 * Translates an input symbol's exchange name into the search service's exchange code, which is
 * used as an optional query filter.
 */
namespace PrivaRex.SymbolSearch
{
	using System.Collections.Generic;

	static class ExchangesMap
	{
		public static string MapEsingalExchangeToQUAREVIAExchange(string exchange)
		{
			string value;
			// An unmapped name leaves value null, so ExchangeFilter adds no exchange filter.
			map.TryGetValue(exchange, out value);
			return value;
		}

		private static readonly IDictionary<string, string> map = new Dictionary<string, string>
		{
			{ "CMEE", "CMM" },
			{ "CME", "CME" },
			{ "CMG", "GLO" },
			{ "NYME", "NOG" },
			{ "ECBT", "CBG" },
			{ "COMX", "COG" },
			{ "ICE"  , "IEU" },
			{ "ICU"  , "NYI" },
			{ "SGX"  , "SGX" },
			{ "MCX"  , "RTS" },
			{ "NYMG"  , "NOG" }
		};
	}
}
