/*
 * Execution record made of symbol, account, quantity, order, exchange, price, side and time. Every
 * property forwards to an internal data object that the constructor builds from the id and the
 * symbol.
 */
using MiroZa.quaviRel.Trading.Internals;
using System;

namespace MiroZa.quaviRel.Trading
{
    public sealed class ExecutionData : IRecordData
    {
        /// <summary>
        /// Holds every value. The record's IRecordData content comes from this object.
        /// </summary>
        ExecutionDataInternal m_data;
        public ExecutionData(string id, string symbolId)
        {
            m_data = new ExecutionDataInternal(id, symbolId);
        }

        public string Symbol {
            get { return m_data.Symbol; }
            set { m_data.Symbol = value; }
        }

        public string Account {
            get { return m_data.Account; }
            set { m_data.Account = value; }
        }

        public int Quantity {
            get { return m_data.Quantity; }
            set { m_data.Quantity = value; }
        }

        public string Order {
            get { return m_data.Order; }
            set { m_data.Order = value; }
        }

        public string Exchange {
            get { return m_data.Exchange; }
            set { m_data.Exchange = value; }
        }

        public double Price {
            get { return m_data.Price; }
            set { m_data.Price = value; }
        }

        /// <summary>
        /// The side is a bool rather than an OrderAction: true means buy.
        /// </summary>
        public bool Buy {
            get { return m_data.Buy; }
            set { m_data.Buy = value; }
        }

        public DateTime Time {
            get { return m_data.Time; }
            set { m_data.Time = value; }
        }

        /// <summary>
        /// Id is settable and lives in the internal object like the other values.
        /// </summary>
        public string Id { get { return m_data.Id; } set { m_data.Id = value; } }
        IRecordDataContent IRecordData.Content { get { return m_data.Content; } }
    }
}
