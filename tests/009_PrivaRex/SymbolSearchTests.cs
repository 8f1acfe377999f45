/*
 * Checks the query that SearchQueryBuilder.PrepareQuery builds from typed input and the pick
 * TakeWithMaximumRelevance makes among found symbols. Input is built with Symbol.Of, and query
 * values are read by key, with the search text URL-decoded.
 */
using System;
using System.Net;
using PrivaRex.SymbolSearch;
using Xunit;

namespace Tests.PrivaRex
{
    public class SearchQueryBuilderTests
    {
        /// <summary>
        /// The fixed tail of excluded words at the end of each query; the spread test shows a word
        /// kept from the description being dropped from this tail.
        /// </summary>
        const string Negations = " NOT BLOCKS NOT SETTLEMENT NOT COMBINED NOT MARKER NOT BUTTERFLY NOT FINANCIAL NOT STRIP NOT VARIANCE";

        [Fact]
        public void FutureQueryDropsTypeAndExchangeWordsAndFiltersMappedExchangeAndExpiration()
        {
            var query = SearchQueryBuilder.PrepareQuery(Symbol.Of("ES Z24", "CME", "CME E-Mini S&P 500 - Futures"));

            // CME, the dash and Futures are removed from the description and the rest is
            // upper-cased, and Z24 gives December and 2024.
            Assert.Equal("E-MINI S&P 500 NOT SPREAD NOT CALENDAR" + Negations, WebUtility.UrlDecode(query["s"]));
            // rows asks for up to 10000 results.
            Assert.Equal("10000", query["rows"]);
            Assert.Equal("CME", query["filter.exchange"]);
            Assert.Equal("Future", query["filter.type"]);
            Assert.Equal("December", query["filter.month"]);
            Assert.Equal("2024", query["filter.year"]);
        }

        [Fact]
        public void FutureOptionQueryFiltersPutAndStrikeAndOmitsUnmappedExchange()
        {
            var query = SearchQueryBuilder.PrepareQuery(Symbol.Of("GC G25 P2050.5", "XYZ", "Gold Options"));

            Assert.Equal("GOLD NOT SPREAD NOT CALENDAR" + Negations, WebUtility.UrlDecode(query["s"]));
            // XYZ has no exchange mapping, so filter.exchange is left out.
            Assert.Null(query["filter.exchange"]);
            Assert.Equal("Future Option", query["filter.type"]);
            Assert.Equal("Put", query["filter.optiontype"]);
            // The strike after P is written with six decimals, so 2050.5 becomes 2050.500000. P
            // gives Put and G25 gives February.
            Assert.Equal("2050.500000", query["filter.strike"]);
            Assert.Equal("February", query["filter.month"]);
        }

        [Fact]
        public void SpreadQueryAddsSpreadKeepsDescribedRestrictionWordAndFiltersFirstLeg()
        {
            var query = SearchQueryBuilder.PrepareQuery(Symbol.Of("FGBL Z24-FGBL H25", "ECBT", "Euro-Bund Future Financial"));

            // A spread query ends with SPREAD instead of NOT SPREAD NOT CALENDAR, and it keeps
            // FINANCIAL, so NOT FINANCIAL is dropped from the tail.
            Assert.Equal("EURO-BUND FINANCIAL SPREAD" + Negations.Replace(" NOT FINANCIAL", ""), WebUtility.UrlDecode(query["s"]));
            // ECBT is mapped to CBG, and the month and year come from the first leg, Z24.
            Assert.Equal("CBG", query["filter.exchange"]);
            Assert.Equal("Spread", query["filter.type"]);
            Assert.Equal("December", query["filter.month"]);
            Assert.Equal("2024", query["filter.year"]);
        }
    }

    public class TakeWithMaximumRelevanceTests
    {
        static QuareviaSymbol Found(string symbol, string description, string root) => new QuareviaSymbol { Symbol = symbol, Description = description, Root = root };

        [Fact]
        public void DescriptionWordsRankBeforeRoot()
        {
            var found = new[] { Found("SIH25", "SILVER MAR 2025", "GC"), Found("GCH25", "GOLD MAR 2025", "XGC") }
                .TakeWithMaximumRelevance(Symbol.Of("GC G25", "COMX", "Gold Futures"));

            // GOLD matching the typed Gold description outweighs SIH25's root GC matching the
            // typed root.
            Assert.Equal("GCH25", found.Symbol);
        }

        [Fact]
        public void RootPrefixBreaksTies()
        {
            var found = new[] { Found("MESZ24", "E-MINI S&P 500", "MES"), Found("ESMZ24", "E-MINI S&P 500", "ESM"), Found("ESZ24", "E-MINI S&P 500", "ES") }
                .TakeWithMaximumRelevance(Symbol.Of("ES Z24", "CME", "E-Mini S&P 500 Futures"));

            // The descriptions tie, so the root equal to the typed ES wins over MES and ESM.
            Assert.Equal("ESZ24", found.Symbol);
        }

        [Fact]
        public void SpreadKeepsOnlyRootsOfTheLegsDistance()
        {
            // Z24 to H25 is three months apart, so only a root for that distance, such as ES3M,
            // qualifies.
            var spread = Symbol.Of("ES Z24-ES H25", "CME", "E-Mini S&P 500 Spread");

            var found = new[] { Found("ESZ24-ESM25", "E-MINI S&P 500 SPREAD", "ES6M"), Found("ESZ24-ESH25", "E-MINI CALENDAR", "ES3M") }.TakeWithMaximumRelevance(spread);

            Assert.Equal("ESZ24-ESH25", found.Symbol);
            // With no candidate for the right distance, ES6M alone or ES13M alone, the method
            // throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new[] { Found("ESZ24-ESM25", "E-MINI S&P 500 SPREAD", "ES6M") }.TakeWithMaximumRelevance(spread));
            Assert.Throws<InvalidOperationException>(() => new[] { Found("ESZ24-ESZ25", "E-MINI S&P 500 SPREAD", "ES13M") }.TakeWithMaximumRelevance(spread));
        }
    }
}
