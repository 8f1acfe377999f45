/*
 * Market-depth content that keeps each side as an array of entries instead of reading a parent
 * object through reflection. The indexer turns a column id such as "ask.price" into that column of
 * one side. Setting a column writes it into the side's entries, after resizing the array to the
 * incoming length. GetFieldIdByPropertyName knows only Id, Bids and Asks.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Internals
{
	class MarketDepthDataContent: RecordDataContent
	{
		private MarketDepthData.Entry[] bids;
		private MarketDepthData.Entry[] asks;

		/// <summary>
		/// The base receives a new MarketDepthDataInternal with an empty id as its parent; the
		/// symbol is kept in this class's own Id.
		/// </summary>
		public MarketDepthDataContent(string symbol) : base(new MarketDepthDataInternal(string.Empty))
		{
			Id = symbol;
		}

		public string Id
		{
			get;set;
		}

		public MarketDepthData.Entry[] Bids
		{
			get
			{
				return bids;
			}
			set
			{
				bids = value;
			}
		}

		public MarketDepthData.Entry[] Asks
		{
			get
			{
				return asks;
			}
			set
			{
				asks = value;
			}
		}

		/// <summary>
		/// Sizes items to the incoming count and passes each entry to setter, storing whatever
		/// setter returns. Example: with 3 asks, setting 5 sizes grows the array to 5, so entries 3
		/// and 4 start at default; setting 2 prices then truncates it to 2.
		/// </summary>
		private static void SetArray<T>(ref MarketDepthData.Entry[] items,IList<T> value,Func<MarketDepthData.Entry,T,MarketDepthData.Entry> setter)
		{
			if (items == null)
			{
				items = new MarketDepthData.Entry[value.Count];
			}
			else if (items.Length != value.Count)
			{
				var data = items;
				// Array.Resize keeps the existing entries up to the shorter length, so columns
				// written earlier survive on the levels that remain.
				Array.Resize(ref data,value.Count);
				items = data;
			}
			for (int a = 0; a < value.Count;++a)
			{
				// Storing the returned entry makes the change stick even if Entry is a value type.
				items[a] = setter(items[a],value[a]);
			}
		}

		public override object this[string field]
		{
			get
			{
				// Each read returns a new array projected from one side; reading a side that was
				// never set throws from Select.
				switch (field)
				{
					case "id":
						return Id;
					case "ask.price":
						return Asks.Select((e) => e.Price).ToArray();
					case "ask.size":
						return Asks.Select((e) => e.Size).ToArray();
					case "ask.mmid":
						// A null market maker id is reported as an empty string.
						return Asks.Select((e) => e.MarketMakerID ?? string.Empty).ToArray();
					case "bid.price":
						return Bids.Select((e) => e.Price).ToArray();
					case "bid.size":
						return Bids.Select((e) => e.Size).ToArray();
					case "bid.mmid":
						return Bids.Select((e) => e.MarketMakerID ?? string.Empty).ToArray();
					default:
						// Unknown ids throw here, whereas the base indexer returns null.
						throw new ArgumentException("Field not found.");
				}
			}
			set
			{
				switch (field)
				{
					case "id":
						Id = (string)value;
						break;
					case "ask.price":
						// The value must be exactly a double[] here (int[] for sizes, string[] for
						// ids), or the cast throws InvalidCastException.
						SetArray(ref asks, (double[])value, (entry,d) => { entry.Price = d; return entry; });
						break;
					case "ask.size":
						SetArray(ref asks, (int[])value, (entry,i) => { entry.Size = i; return entry; });
						break;
					case "ask.mmid":
						SetArray(ref asks,(string[])value, (entry,s) => { entry.MarketMakerID = s; return entry; });
						break;
					case "bid.price":
						SetArray(ref bids, (double[])value, (entry, d) => { entry.Price = d; return entry; });
						break;
					case "bid.size":
						SetArray(ref bids, (int[])value, (entry, i) => { entry.Size = i; return entry; });
						break;
					case "bid.mmid":
						SetArray(ref bids,(string[])value, (entry,s) => { entry.MarketMakerID = s; return entry; });
						break;
					default:
						throw new ArgumentException("Field not found.");
				}
			}
		}

		/// <summary>
		/// The ids returned for Bids and Asks name whole sides; the indexer itself handles only
		/// per-column ids such as "bid.price".
		/// </summary>
		public override string GetFieldIdByPropertyName(string name)
		{
			switch (name)
			{
				case nameof(Id):
					return "id";
				case nameof(Bids):
					return "bids";
				case nameof(Asks):
					return "asks";
				default:
					throw new ArgumentException(
						string.Format("Unknown property name: {0}", name));
			}
		}
	}
}
