/*
 * Abstract base that adds a symbol to RecordData for the order and position records. Its internal
 * constructor means only types in this assembly can derive from it.
 */
using MiroZa.quaviRel.Trading.Internals;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading
{
    public abstract class SymbolBasedData : RecordData
    {
        internal SymbolBasedData(string id, string symbol)
        {
            this.Id = id;
            this.Symbol = symbol;
        }

        [StandardField("symbol")]
        public string Symbol { get; set; }
    }
}
