/*
 * Position record tied to a symbol, holding account, quantity, average price and realized profit
 * or loss. Each property is tagged with its position field id.
 */
using MiroZa.quaviRel.Trading.Attributes;
using MiroZa.quaviRel.Trading.Internals;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading
{
    [Topic(TopicType.Position)]
    public class PositionData : SymbolBasedData
    {
        public PositionData(string id, string symbolId)
            : base(id, symbolId)
        {
        }

        [PositionAccount]
        public string Account { get; set; }
        [PositionQuantity]
        public int Quantity { get; set; }
        [PositionAveragePrice]
        public double AveragePrice { get; set; }
        /// <summary>
        /// This property's field id is "total-pl".
        /// </summary>
        [PositionRealizedProfitLoss]
        public double RealizedProfitLoss { get; set; }
    }
}
