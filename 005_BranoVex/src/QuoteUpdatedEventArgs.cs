/*
 * Event argument carrying the prices of one offer row: the symbol, ask, bid, high and low.
 */
using System;
using fxcore2;

namespace BranoVex
{
    public sealed class QuoteUpdatedEventArgs : EventArgs
    {
        public QuoteUpdatedEventArgs(O2GOfferRow row)
        {
            Symbol = row.Instrument;
            Ask = row.Ask;
            Bid = row.Bid;
            High = row.High;
            Low = row.Low;
        }

        public string Symbol { get; private set; }
        public double Ask { get; private set; }
        public double Bid { get; private set; }
        public double High { get; private set; }
        public double Low { get; private set; }
    }
}
