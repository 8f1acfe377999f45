/*
 * Symbol description record covering description, type, price type, exchange, currencies and price
 * movement settings. Every property except Valid forwards to an internal data object built from
 * the symbol, and that object also supplies the IRecordData content.
 */
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals;

namespace MiroZa.quaviRel.Trading
{
    public sealed class SymbolData : IRecordData
    {
        /// <summary>
        /// Created once in the constructor and the backing store for every property but Valid.
        /// </summary>
        SymbolDataInternal m_data;
        public SymbolData(string Symbol)
        {
            m_data = new SymbolDataInternal(Symbol);
        }

        /// <summary>
        /// Kept on this wrapper rather than in the internal object, so it defaults to false and is
        /// never passed into the content.
        /// </summary>
        public bool Valid { get; set; }

        public string Description {
            get { return m_data.Description; }
            set { m_data.Description = value; }
        }

        /// <summary>
        /// Nullable, unlike PriceType, which always holds a value.
        /// </summary>
        public SymbolType? Type {
            get { return m_data.Type; }
            set { m_data.Type = value; }
        }

        public SymbolPriceType PriceType {
            get { return m_data.PriceType; }
            set { m_data.PriceType = value; }
        }

        public string Exchange {
            get { return m_data.Exchange; }
            set { m_data.Exchange = value; }
        }

        public string BaseCurrency {
            get { return m_data.BaseCurrency; }
            set { m_data.BaseCurrency = value; }
        }

        public string QuoteCurrency {
            get { return m_data.QuoteCurrency; }
            set { m_data.QuoteCurrency = value; }
        }

        public double PointValue {
            get { return m_data.PointValue; }
            set { m_data.PointValue = value; }
        }

        public int MinMovement {
            get { return m_data.MinMovement; }
            set { m_data.MinMovement = value; }
        }

        /// <summary>
        /// Optional second movement value, while MinMovement is a plain int.
        /// </summary>
        public int? MinMovement2 {
            get { return m_data.MinMovement2; }
            set { m_data.MinMovement2 = value; }
        }

        public int PriceScale {
            get { return m_data.PriceScale; }
            set { m_data.PriceScale = value; }
        }

        /// <summary>
        /// Id is read from and written to the internal object.
        /// </summary>
        public string Id { get { return m_data.Id; } set { m_data.Id = value; } }
        IRecordDataContent IRecordData.Content { get { return m_data.Content; } }
    }
}
