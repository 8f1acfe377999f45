namespace PrivaRex.SymbolSearch
{
	using System;
	using System.Collections.Specialized;
	using System.Configuration;
	using System.Linq;
	using System.Net;
    using System.Runtime.Serialization;
	using System.Runtime.Serialization.Json;

	using MiroZa.quaviRel.Trading;

	static class SymbolSearch
    {
        /// <summary>
        /// Every lookup goes to this single endpoint: the "PrivaRex.SymbolSearchUrl" appSettings key
        /// of the host program's .config, else the fixed default. The file is opened itself: under
        /// Mono, HttpUtility's first encoding swaps in System.Web's configuration, which hides it.
        /// </summary>
        const string defaultBaseUrl = "http://symbol-lookup.example/quarevia/search";

        static readonly string baseUrl = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None)
            .AppSettings.Settings["PrivaRex.SymbolSearchUrl"]?.Value ?? defaultBaseUrl;

		/// <summary>
		/// Built once and shared by every query.
		/// </summary>
		static readonly DataContractJsonSerializer serializer = new DataContractJsonSerializer(
			typeof(Response), 
			new[] { typeof(QuareviaSymbol) });

		public static QuareviaSymbol Search(IVelleMexSymbol symbol)
		{
		    var response = Query(SearchQueryBuilder.PrepareQuery(symbol));
		    // Results must not be null; if the "results" field is missing, this throws
		    // ArgumentNullException.
		    var best = response.Results
				.TakeWithMaximumRelevance(symbol);
			return best;
		}

        public static QuareviaSymbol SearchByQuareviaSymbol(string symbol)
        {
            var response = Query(SearchQueryBuilder.PrepareQuery(symbol));
            // Trusts the service's own ordering and takes the first result.
            return response.Results.First();
        }

        private static Response Query(NameValueCollection query)
        {
			// A new client per query; the response stream is disposed after reading.
			using (var webClient = new WebClient())
			{
				webClient.QueryString = query;
				// Blocking HTTP GET; network failures throw WebException, which no caller here
				// catches.
				using (var responseStream = webClient.OpenRead(baseUrl))
				{
					if (responseStream == null)
						throw new InvalidOperationException("Can't request server");
					return (Response)serializer.ReadObject(responseStream);
				}
			}
		}

        [DataContract]
		private struct Response
		{
			[DataMember(Name = "numFound")]
			public int ResultsCount { get; set; }

			[DataMember(Name = "offset")]
			public int Offset { get; set; }

			[DataMember(Name = "size")]
			public int Size { get; set; }

			[DataMember(Name = "query")]
			public string Query { get; set; }

			[DataMember(Name = "results")]
			public QuareviaSymbol[] Results { get; set; }
		}
	}
}
