/*
 * Order record in which each property carries a field attribute giving its field id, and the class
 * is tagged with the order topic. Single orders use the scalar properties, while multi-leg orders
 * also fill the three leg arrays.
 */
using MiroZa.quaviRel.Trading.Attributes;
using MiroZa.quaviRel.Trading.Internals;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading
{
    [Topic(TopicType.Order)]
    public class OrderData : SymbolBasedData
    {
        public OrderData(string Id, string Symbol)
            : base(Id, Symbol)
        {
        }

        /// <summary>
        /// Private, but still tagged as the standard field "type-id".
        /// </summary>
        [StandardField("type-id")]
        int TypeId { get; set; }
        [OrderBrokerID]
        public string BrokerID { get; set; }
        [OrderAccount]
        public string Account { get; set; }
        [OrderType]
        public OrderType Type { get; set; }
        [OrderQuantity]
        public int TotalQuantity { get; set; }
        [OrderFilledQuantity]
        public int FilledQuantity { get; set; }
        [OrderState]
        public OrderState State { get; set; }
        [OrderStateText]
        public string StateText { get; set; }
        /// <summary>
        /// Action and the three prices are nullable, so an order can leave them unset.
        /// </summary>
        [OrderAction]
        public OrderAction? Action { get; set; }
        [OrderLimitPrice]
        public double? LimitPrice { get; set; }
        [OrderStopPrice]
        public double? StopPrice { get; set; }
        [OrderAveragePrice]
        public double? AveragePrice { get; set; }
        [OrderLegSymbolField]
        public string[] LegSymbols { get; set; }
        [OrderLegQuantityField]
        public int[] LegQuantities { get; set; }
        [OrderLegActionField]
        public OrderAction[] LegActions { get; set; }

        /// <summary>
        /// Only LegSymbols is checked. Any non-null array, even an empty one, makes the order
        /// multi-leg whatever LegQuantities and LegActions hold.
        /// </summary>
        public bool IsMultilegOrder {
            get { return LegSymbols != null; }
        }
    }
}
