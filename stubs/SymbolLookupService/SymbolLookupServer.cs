// Stand-in for the symbol-lookup HTTP service that 009 PrivaRex's SymbolSearch queries (the real
// service can't be had). A local HTTP server on 127.0.0.1 answering GET ?s=&rows=&filter.* by
// searching the symbol list it ships (symbols.txt) and replying with the service's JSON.
namespace SymbolLookupService
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Json;
	using System.Threading;

	public sealed class SymbolLookupServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly List<Entry> symbols = LoadSymbols();
		static readonly DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Response));

		/// <summary>Starts serving on 127.0.0.1:port; port 0 takes a free one.</summary>
		public SymbolLookupServer(int port = 0)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = "http://127.0.0.1:" + port + "/quarevia/search";
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>The search address, for the "PrivaRex.SymbolSearchUrl" setting.</summary>
		public string Url { get; }

		public void Dispose()
		{
			listener.Close();
		}

		static void Main(string[] args)
		{
			using (var server = new SymbolLookupServer(args.Length > 0 ? int.Parse(args[0]) : 0))
			{
				Console.WriteLine("Symbol lookup stand-in at " + server.Url + "; Enter stops it.");
				Console.ReadLine();
			}
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception) { context.Response.Abort(); }
			}
		}

		void Answer(HttpListenerContext context)
		{
			var query = context.Request.QueryString;
			var text = query["s"] ?? "";
			var words = text.ToUpperInvariant().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			var wanted = new List<string>();
			var excluded = new List<string>();
			for (int i = 0; i < words.Length; i++)
			{
				if (words[i] == "NOT" && i + 1 < words.Length)
					excluded.Add(words[++i]);
				else
					wanted.Add(words[i]);
			}
			int rows;
			if (!int.TryParse(query["rows"], out rows))
				rows = 10;

			var found = symbols
				.Where(symbol => Matches(symbol.Exchange, query["filter.exchange"])
					&& Matches(symbol.Type, query["filter.type"])
					&& Matches(symbol.OptionType, query["filter.optiontype"])
					&& (query["filter.strike"] == null || symbol.Strike == double.Parse(query["filter.strike"], CultureInfo.InvariantCulture))
					&& Matches(symbol.Expiration.ToString("MMMM", CultureInfo.InvariantCulture), query["filter.month"])
					&& Matches(symbol.Expiration.Year.ToString(CultureInfo.InvariantCulture), query["filter.year"])
					&& !excluded.Any(symbol.Words.Contains))
				.Select(symbol => new { symbol, score = wanted.Count(symbol.Words.Contains) + (string.Join(" ", words) == symbol.Result.Symbol.ToUpperInvariant() ? words.Length : 0) })
				.Where(match => match.score > 0)
				.OrderByDescending(match => match.score)
				.Select(match => match.symbol.Result)
				.ToList();

			var response = new Response { NumFound = found.Count, Query = text, Results = found.Take(rows).ToArray() };
			response.Size = response.Results.Length;
			context.Response.ContentType = "application/json";
			using (var output = context.Response.OutputStream)
				serializer.WriteObject(output, response);
		}

		static bool Matches(string value, string filter)
		{
			return filter == null || string.Equals(value, filter, StringComparison.OrdinalIgnoreCase);
		}

		static List<Entry> LoadSymbols()
		{
			var result = new List<Entry>();
			using (var reader = new StreamReader(typeof(SymbolLookupServer).Assembly.GetManifestResourceStream("symbols.txt")))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.StartsWith("#") || line.Trim().Length == 0)
						continue;
					var f = line.Split('\t');
					var expiration = DateTime.ParseExact(f[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
					result.Add(new Entry
					{
						Result = new Found
						{
							Symbol = f[0], Description = f[1], Expiration = f[2], Root = f[3], Exchange = f[4], Type = f[5],
							Tick = new Tick { Size = double.Parse(f[8], CultureInfo.InvariantCulture), Value = double.Parse(f[9], CultureInfo.InvariantCulture) }
						},
						Expiration = expiration,
						OptionType = f[6],
						Strike = double.Parse(f[7], CultureInfo.InvariantCulture),
						Words = new HashSet<string>((f[0] + " " + f[1] + " " + f[3]).ToUpperInvariant().Split(' '))
					});
				}
			}
			return result;
		}

		sealed class Entry
		{
			public Found Result;
			public DateTime Expiration;
			public string OptionType;
			public double Strike;
			public HashSet<string> Words;
			public string Exchange => Result.Exchange;
			public string Type => Result.Type;
		}

		[DataContract]
		sealed class Response
		{
			[DataMember(Name = "numFound", Order = 0)] public int NumFound;
			[DataMember(Name = "offset", Order = 1)] public int Offset;
			[DataMember(Name = "size", Order = 2)] public int Size;
			[DataMember(Name = "query", Order = 3)] public string Query;
			[DataMember(Name = "results", Order = 4)] public Found[] Results;
		}

		[DataContract]
		sealed class Found
		{
			[DataMember(Name = "t", Order = 0)] public string Symbol;
			[DataMember(Name = "d", Order = 1)] public string Description;
			[DataMember(Name = "expiration", Order = 2)] public string Expiration;
			[DataMember(Name = "root", Order = 3)] public string Root;
			[DataMember(Name = "e", Order = 4)] public string Exchange;
			[DataMember(Name = "type", Order = 5)] public string Type;
			[DataMember(Name = "tick", Order = 6)] public Tick Tick;
		}

		[DataContract]
		sealed class Tick
		{
			[DataMember(Name = "size", Order = 0)] public double Size;
			[DataMember(Name = "value", Order = 1)] public double Value;
		}
	}
}
