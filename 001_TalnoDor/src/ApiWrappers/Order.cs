/*
 * Wraps a broker line record as a platform order, in both directions. Setting lineInfo copies the
 * record into read-only properties: it maps the line status and completion reason to an OrderState
 * and a display text, and converts the symbol, the order type and the epoch seconds. ToOrderData
 * packs those properties, plus an expiry taken from the line's duration, into an OrderData. The
 * other way, PlaceParams builds broker OrderParams from an OrderData, and ModifyParams builds on
 * those to fill ModifyOrderParams. The properties are filled only by the lineInfo setter, so it
 * must run before ToOrderData or IsValid.
 */
using System;
using System.Collections.Generic;

using com.omnesys.rapi;

using MiroZa.quaviRel.Trading;

using OrderType = MiroZa.quaviRel.Trading.OrderType;

namespace TalnoDor.ApiWrappers
{
	public sealed class Order
	{
		/// <summary>
		/// Display texts for StatusText. The key is the line status, or the completion reason when
		/// the status is complete. Only the partial-fill-balance-canceled reason is keyed here;
		/// every other unlisted key yields a null text.
		/// </summary>
		private static readonly Dictionary<string, string> s_stateToText = new Dictionary<string, string>
		{
			{ Constants.COMPLETION_REASON_PFBC, "Partially Filled, Balance canceled" },
			{ Constants.LINE_STATUS_OPEN_PENDING, "Open pending" },
			{ Constants.LINE_STATUS_MOD_TRIGGER_PENDING, "Modified, trigger pending" },
			{ Constants.LINE_STATUS_PARTIAL, "Partial" },
			{ Constants.LINE_STATUS_SENT_TO_ORM, "Sent to ORM" },
			{ Constants.LINE_STATUS_ORM_RELEASE_PENDING, "ORM release pending" },
			{ Constants.LINE_STATUS_ORM_ORDER_RELEASED, "Released by ORM" },
			{ Constants.LINE_STATUS_ORDER_RCVD_BY_EXCH_GWAY, "Received by exch gateway" },
			{ Constants.LINE_STATUS_CANCEL_RCVD_BY_EXCH_GWAY, "Cancel received by exch gateway" },
			{ Constants.LINE_STATUS_MODIFY_RCVD_BY_EXCH_GWAY, "Update received by exch gateway" },
			{ Constants.LINE_STATUS_MODIFY_FAILED, "Modification Failed" },
			{ Constants.LINE_STATUS_CANCEL_FAILED, "Cancellation Failed" }
		};

		public DateTime Time { get; private set; }
		public string ToolTip { get; private set; }
		public string Id { get; private set; }
		public string Account { get; private set; }
		public bool Buy { get; private set; }
		public int FilledQuantity { get; private set; }
		public int Size { get; private set; }
		public double? AvergagePrice { get; private set; }
		public double? LimitPrice { get; private set; }
		public string Description { get; private set; }
		public OrderState Status { get; private set; }
		public string StatusText { get; private set; }
		public double? StopPrice { get; private set; }
		public string Symbol { get; set; }
		public int TotalQuantity { get; private set; }
		public OrderType Type { get; private set; }
		/// <summary>
		/// Each assignment recomputes every derived property from the new record. Symbol keeps a
		/// public setter, so callers may overwrite it afterwards.
		/// </summary>
		public LineInfo lineInfo
		{
			get => m_lineInfo;
			set
			{
				m_lineInfo = value;
				Id = m_lineInfo.OrderNum;
				Account = m_lineInfo.Account.AccountId;
				Buy = m_lineInfo.BuySellType == Constants.BUY_SELL_TYPE_BUY;
				FilledQuantity = m_lineInfo.Filled;
				// A zero QuantityToFill falls back to the filled plus unfilled count. For example,
				// Filled 3 and Unfilled 2 give a Size of 5.
				Size = m_lineInfo.QuantityToFill == 0 ? m_lineInfo.Filled + m_lineInfo.Unfilled : m_lineInfo.QuantityToFill;
				// NaN marks an absent price here and becomes null; the limit and stop prices below
				// follow the same rule.
				AvergagePrice = double.IsNaN(m_lineInfo.AvgFillPrice) ? default(double?) : m_lineInfo.AvgFillPrice;
				LimitPrice = double.IsNaN(m_lineInfo.PriceToFill) ? default(double?) : m_lineInfo.PriceToFill;
				StopPrice = double.IsNaN(m_lineInfo.TriggerPrice) ? default(double?) : m_lineInfo.TriggerPrice;
				// Both helpers read lineInfo, which returns m_lineInfo, so they must run after the
				// field is stored above.
				Status = GetOrderState();
				StatusText = GetOrderStateText();
				// The explicit string cast of a Contract built from symbol and exchange forms the
				// combined symbol used by the platform.
				Symbol = (string)new Contract(m_lineInfo.Symbol, m_lineInfo.Exchange);
				// A null broker type gives an empty OrderType. Any other unrecognized string makes
				// ToStandartOrderType throw, which leaves this setter part-way done with the
				// earlier properties already changed.
				if (m_lineInfo.OrderType == null)
				{
					Type = new OrderType("");
				}
				else
				{
					Type = new OrderType(ToStandartOrderType(m_lineInfo.OrderType));
				}

				// Ssboe counts seconds since the Unix epoch; for example, 86400 yields 1970-01-02
				// 00:00. The resulting DateTime has an unspecified Kind.
				Time = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(m_lineInfo.Ssboe);
			}
		}
		public OrderReport orderInfo;
		private LineInfo m_lineInfo;

		/// <summary>
		/// Maps the four standard types to broker strings, with Stop becoming a stop-market order.
		/// Any other value throws.
		/// </summary>
		public static string ToWeltenoOrderType(StandardOrderType orderType)
		{
			string ret;
			switch (orderType)
			{
				case StandardOrderType.Market:
					ret = Constants.ORDER_TYPE_MARKET;
					break;
				case StandardOrderType.Limit:
					ret = Constants.ORDER_TYPE_LIMIT;
					break;
				case StandardOrderType.Stop:
					ret = Constants.ORDER_TYPE_STOP_MARKET;
					break;
				case StandardOrderType.StopLimit:
					ret = Constants.ORDER_TYPE_STOP_LIMIT;
					break;
				default:
					throw new ArgumentException("Unknown order type");
			}

			return ret;
		}

		/// <summary>
		/// Inverse of ToWeltenoOrderType; the comparison is exact and case-sensitive, and any
		/// other string throws.
		/// </summary>
		public static StandardOrderType ToStandartOrderType(string orderType)
		{
			StandardOrderType ret;

			if (orderType == Constants.ORDER_TYPE_MARKET)
			{
				ret = StandardOrderType.Market;
			}
			else if (orderType == Constants.ORDER_TYPE_LIMIT)
			{
				ret = StandardOrderType.Limit;
			}
			else if (orderType == Constants.ORDER_TYPE_STOP_MARKET)
			{
				ret = StandardOrderType.Stop;
			}
			else if (orderType == Constants.ORDER_TYPE_STOP_LIMIT)
			{
				ret = StandardOrderType.StopLimit;
			}
			else
			{
				throw new ArgumentException("Unknown order type");
			}

			return ret;
		}

		/// <summary>
		/// Only Buy and BuyToCover are sent as buys; every other action is sent as a sell. The
		/// duration is always Day and the entry type manual. Price and TriggerPrice are assigned
		/// only when the matching OrderData price exists, otherwise they keep the OrderParams
		/// defaults.
		/// </summary>
		public static OrderParams PlaceParams(OrderData data, IMethodRequest request)
		{
			string buyOrSell = data.Action == OrderAction.Buy || data.Action == OrderAction.BuyToCover ? Constants.BUY_SELL_TYPE_BUY : Constants.BUY_SELL_TYPE_SELL;
			Contract contract = new Contract(data.Symbol);
			// The platform type value is cast straight to StandardOrderType, so an unmapped value
			// throws from ToWeltenoOrderType.
			string orderType = ToWeltenoOrderType((StandardOrderType)data.Type.Value);
			var param = new OrderParams
			{
				Exchange = contract.Exchange,
				Symbol = contract.Symbol,
				BuySellType = buyOrSell,
				Account = Connection.Accounts[data.Account].AccountInfo,
				Qty = data.TotalQuantity,
				Duration = Constants.ORDER_DURATION_DAY,
				EntryType = Constants.ORDER_ENTRY_TYPE_MANUAL,
				OrderType = orderType
			};

			if (data.LimitPrice.HasValue)
			{
				param.Price = data.LimitPrice.Value;
			}

			if (data.StopPrice.HasValue)
			{
				param.TriggerPrice = data.StopPrice.Value;
			}
			param.Context = request;
			return param;
		}

		/// <summary>
		/// Reads no state of this instance: it rebuilds fresh place parameters and copies them
		/// field by field onto the modify request, adding the order number.
		/// </summary>
		public ModifyOrderParams ModifyParams(OrderData orderData, IMethodRequest request)
		{
			var ret = new ModifyOrderParams();
			OrderParams placeParams = PlaceParams(orderData, request);
			ret.OrderNum = orderData.Id;
			ret.Account = placeParams.Account;
			ret.Symbol = placeParams.Symbol;
			ret.Exchange = placeParams.Exchange;
			ret.MinQtyFlag = false;
			// The quantity flag is raised only when the requested total differs from the Size of
			// the order already held under the same id in Connection.Orders.
			ret.QtyFlag = Connection.Orders[orderData.Id].Size != orderData.TotalQuantity;
			ret.OrderType = placeParams.OrderType;
			ret.EntryType = placeParams.EntryType;
			ret.Qty = placeParams.Qty;
			ret.Price = placeParams.Price;
			ret.TriggerPrice = placeParams.TriggerPrice;
			ret.Duration = placeParams.Duration;
			ret.Context = placeParams.Context;
			return ret;
		}

		/// <summary>
		/// Action becomes only Buy or Sell, and BrokerID carries the exchange. GetOrderExpiry
		/// throws on an unknown duration, so this method throws too.
		/// </summary>
		public OrderData ToOrderData()
		{
			Contract contract = new Contract(lineInfo.Symbol, lineInfo.Exchange);
			var ret = new OrderData(lineInfo.OrderNum, (string)contract)
			{
				Id = Id,
				Symbol = Symbol,
				Account = Account,
				BrokerID = lineInfo.Exchange,
				Type = Type,
				Time = Time,
				TotalQuantity = Size,
				LimitPrice = LimitPrice,
				FilledQuantity = FilledQuantity,
				StopPrice = StopPrice,
				AveragePrice = AvergagePrice,
				Action = Buy ? OrderAction.Buy : OrderAction.Sell,
				State = Status,
				StateText = StatusText,
				OrderExpiry = GetOrderExpiry()
			};
			return ret;
		}

		/// <summary>
		/// Requires a non-blank account, a nonzero Size, a filled count no larger than Size, and a
		/// non-blank string form of the type value.
		/// </summary>
		public bool IsValid()
		{
			return !string.IsNullOrWhiteSpace(Account) &&
			FilledQuantity <= Size &&
			Size != 0 &&
			!string.IsNullOrWhiteSpace(Type.Value.ToString());
		}

		/// <summary>
		/// Every in-flight status, whether a modify, a cancel or an open order, counts as Working.
		/// A complete status is split by its completion reason, and a complete status with any
		/// other reason falls through to Undefined.
		/// </summary>
		private OrderState GetOrderState()
		{
			string status = lineInfo.Status;
			if (status == Constants.LINE_STATUS_MODIFY_PENDING ||
				status == Constants.LINE_STATUS_MODIFY_SENT_TO_EXCH ||
				status == Constants.LINE_STATUS_MODIFY_RCVD_BY_EXCH_GWAY ||
				status == Constants.LINE_STATUS_MODIFY_RECEIVED)
			{
				return OrderState.Working;
			}
			else if (status == Constants.LINE_STATUS_CANCEL_PENDING ||
				status == Constants.LINE_STATUS_CANCEL_SENT_TO_EXCH ||
				status == Constants.LINE_STATUS_CANCEL_RCVD_BY_EXCH_GWAY ||
				status == Constants.LINE_STATUS_CANCEL_RECEIVED)
			{
				return OrderState.Working;
			}
			else if (status == Constants.LINE_STATUS_OPEN ||
				status == Constants.LINE_STATUS_PARTIAL ||
				status == Constants.LINE_STATUS_OPEN_PENDING ||
				status == Constants.LINE_STATUS_SENT_TO_ORM ||
				status == Constants.LINE_STATUS_ORDER_SENT_TO_EXCH ||
				status == Constants.LINE_STATUS_ORDER_RCVD_BY_EXCH_GWAY ||
				status == Constants.LINE_STATUS_ORDER_RECEIVED)
			{
				return OrderState.Working;
			}
			else if (status == Constants.LINE_STATUS_COMPLETE)
			{
				if (lineInfo.CompletionReason == Constants.COMPLETION_REASON_REJECT ||
					lineInfo.CompletionReason == Constants.COMPLETION_REASON_FAILURE)
				{
					return OrderState.Rejected;
				}
				else if (lineInfo.CompletionReason == Constants.COMPLETION_REASON_CANCEL)
				{
					return OrderState.Canceled;
				}
				else if (lineInfo.CompletionReason == Constants.COMPLETION_REASON_FILL ||
					lineInfo.CompletionReason == Constants.COMPLETION_REASON_PFBC)
				{
					return OrderState.Filled;
				}
			}
			else if (status == Constants.LINE_STATUS_CANCEL_FAILED && lineInfo.QuantityToFill == 0)
			{
				// A failed cancel with nothing left to fill is treated as rejected; failed cancels
				// with quantity remaining end as Undefined.
				return OrderState.Rejected;
			}

			return OrderState.Undefined;
		}

		private string GetOrderStateText()
		{
			// For example, a Complete status with reason PFBC looks up the PFBC key, while an Open
			// status finds no entry and yields null.
			string key= lineInfo.Status;
			if (lineInfo.Status == Constants.LINE_STATUS_COMPLETE)
			{
				key = lineInfo.CompletionReason;
			}

			if (key != null && s_stateToText.ContainsKey(key))
			{
				return s_stateToText[key];
			}

			return null;
		}

		/// <summary>
		/// Only day, fill-or-kill, good-till-cancel and immediate-or-cancel durations are mapped;
		/// any other duration throws.
		/// </summary>
		private OrderExpiry GetOrderExpiry()
		{
			if (lineInfo.OrderDuration == Constants.ORDER_DURATION_DAY)
			{
				return OrderExpiry.DayOrder;
			}
			else if (lineInfo.OrderDuration == Constants.ORDER_DURATION_FOK)
			{
				return OrderExpiry.FillOrKill;
			}
			else if (lineInfo.OrderDuration == Constants.ORDER_DURATION_GTC)
			{
				return OrderExpiry.GoodTillCancel;
			}
			else if (lineInfo.OrderDuration == Constants.ORDER_DURATION_IOC)
			{
				return OrderExpiry.ImmediateOrCancel;
			}
			else
			{
				throw new ArgumentException("Unknown expiry type");
			}
		}
	}
}
