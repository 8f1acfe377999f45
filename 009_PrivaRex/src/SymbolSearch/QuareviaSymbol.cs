/*
 * Defines the JSON shape of one search result and picks the best match among results for an input
 * symbol. DataContractJsonSerializer reads QuareviaSymbol and Tick through the short member names.
 * TakeWithMaximumRelevance narrows spread results by leg distance. It then ranks by description
 * word overlap and, on ties, by root prefix match, and returns the top result.
 */
namespace PrivaRex.SymbolSearch
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Json;

	using System.Diagnostics;

	using MiroZa.quaviRel.Trading;

	[DebuggerDisplay("{Symbol};{Description};{Exchange};{Root}")]
	[DataContract]
	struct QuareviaSymbol
	{
		[DataMember(Name = "t")]
		public string Symbol { get; set; }

		[DataMember(Name = "d")]
		public string Description { get; set; }

		[DataMember(Name = "expiration")]
		public string Expiration { get; set;}

		[DataMember(Name = "root")]
		public string Root { get; set;}

		[DataMember(Name = "e")]
		public string Exchange { get; set;}

		[DataMember(Name = "type")]
		public string Type { get; set; }

		[DataMember(Name = "tick")]
		public Tick Tick { get; set; }
	}

	[DebuggerDisplay("Size:{Size};PointValue:{PointValue}")]
	[DataContract]
	struct Tick
	{
		[DataMember(Name = "size")]
		public double Size { get; set; }

		[DataMember(Name = "value")]
		public double PointValue { get; set; }
	}

	static class QuareviaSymbolFilteringExtensions
	{
		/// <summary>
		/// First throws InvalidOperationException when no symbol survives the filter, and
		/// MapSymbolFrom catches it and returns null.
		/// </summary>
		public static QuareviaSymbol TakeWithMaximumRelevance(this IEnumerable<QuareviaSymbol> symbols, IVelleMexSymbol eSignalSymbol)
		{
			var relevantSymbols = symbols.ToList();
			if (eSignalSymbol.Type == SymbolType.Spread)
			{
				var distanceInMonths = Math.Abs(DistanceBetweenLegs(eSignalSymbol));
				relevantSymbols = FilterByDistanceInMonths(distanceInMonths, relevantSymbols);
			}
			return relevantSymbols
				.OrderByDescending(responseSymbol => DescriptionRelevance(eSignalSymbol, responseSymbol.Description))
				.ThenByDescending(responseSymbol => RootRelevance(eSignalSymbol.Root, responseSymbol.Root))
				.First();
		}

		/// <summary>
		/// Keeps roots that end in the distance plus M with no digit right before it: for 3, "CL3M"
		/// and "3M" pass, but "CL13M" fails.
		/// </summary>
		static List<QuareviaSymbol> FilterByDistanceInMonths(int distanceInMonths, IEnumerable<QuareviaSymbol> symbolsList)
		{
			var rootEnd = distanceInMonths.ToString(System.Globalization.CultureInfo.InvariantCulture) + "M";
			return symbolsList.Where(symbol => symbol.Root.EndsWith(rootEnd)
				&& (symbol.Root.Length == rootEnd.Length || !char.IsDigit(symbol.Root[symbol.Root.Length - rootEnd.Length - 1]))).ToList();
		}

		/// <summary>
		/// Gives the month difference between the first two legs, first minus second: years
		/// Y+1/February against Y/November give 12 + 2 - 11 = 3, and the caller takes the absolute
		/// value.
		/// </summary>
		static int DistanceBetweenLegs(IVelleMexSymbol eSignalSymbol)
		{
			var legs = eSignalSymbol.Legs.ToArray();
			return ((legs[0].ExpirationYear - legs[1].ExpirationYear) * 12 + legs[0].ExpirationMonth - legs[1].ExpirationMonth);
		}

		/// <summary>
		/// Gives the share of the result's root that the input root covers when it is a prefix:
		/// "CL" in "CLZ" gives 2/3, otherwise 0.
		/// </summary>
		static double RootRelevance(string eSignalRoot, string quareviaRoot)
		{
			if (quareviaRoot.StartsWith(eSignalRoot))
				return (double)eSignalRoot.Length / quareviaRoot.Length;
			return 0;
		}

		/// <summary>
		/// Gives the fraction of the result's description words that also appear in the input
		/// description after common words and the exchange name are removed; Intersect counts each
		/// shared word once.
		/// </summary>
		static double DescriptionRelevance(IVelleMexSymbol eSignalSymbol, string quareviaDescription)
		{
			var eSignalWords = eSignalSymbol.Description.SplitToWords().WithoutCommonWords(eSignalSymbol).ToList();
			var quareviaWords = quareviaDescription.SplitToWords().ToArray();
			var commonWordsCount = quareviaWords.Intersect(eSignalWords).Count();
			return (double)commonWordsCount / quareviaWords.Count();
		}
	}
}
