/*
 * One tradable instrument of the session as Connection.InitSymbols builds it from an offer row:
 * the symbol, its price scale and minimum movement in ticks, the value of a whole point, its
 * instrument type, whether trading is open, and the offer ID that trades and orders refer to.
 */
namespace BranoVex
{
    public sealed class SymbolDescription
    {
        public string Symbol { get; set; }
        public int MinMovement { get; set; }
        public int PriceScale { get; set; }
        public double BigPointValue { get; set; }
        public InstrumentType InstrumentType { get; set; }
        public bool TradingOpened { get; set; }
        public string OfferId { get; set; }
    }
}
