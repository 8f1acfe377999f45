using MiroZa.quaviRel.Trading.Internals;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading
{
    public sealed class QuoteData : IRecordData
    {
        QuoteDataInternal m_data;
        public QuoteData(string Symbol)
        {
            m_data = new QuoteDataInternal(Symbol);
        }

        public double? TradePrice {
            get { return m_data.TradePrice; }
            set { m_data.TradePrice = value; }
        }

        public int? TradeSize {
            get { return m_data.TradeSize; }
            set { m_data.TradeSize = value; }
        }

        /// <summary>
        /// Gets or sets ask price
        /// </summary>
        public double? AskPrice {
            get { return m_data.AskPrice; }
            set { m_data.AskPrice = value; }
        }

        /// <summary>
        /// Gets or sets ask size
        /// </summary>
        public int? AskSize {
            get { return m_data.AskSize; }
            set { m_data.AskSize = value; }
        }

        /// <summary>
        /// Gets or sets bid price
        /// </summary>
        public double? BidPrice {
            get { return m_data.BidPrice; }
            set { m_data.BidPrice = value; }
        }

        /// <summary>
        /// Gets or sets bid size
        /// </summary>
        public int? BidSize {
            get { return m_data.BidSize; }
            set { m_data.BidSize = value; }
        }

        /// <summary>
        /// Gets or sets highest high over current day
        /// </summary>
        public double? High {
            get { return m_data.High; }
            set { m_data.High = value; }
        }

        /// <summary>
        /// Gets or sets lowest low over current day
        /// </summary>
        [StandardField("low")]
        public double? Low {
            get { return m_data.Low; }
            set { m_data.Low = value; }
        }

        public string Id { get { return m_data.Id; } set { m_data.Id = value; } }
        IRecordDataContent IRecordData.Content { get { return m_data.Content; } }
    }
}
