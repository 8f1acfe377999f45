using System;
using Transact;
using System.Runtime.InteropServices;
using TransactPriceConverter;
using Transact.CommonEnums;
using System.Runtime.ExceptionServices;

namespace TAWireTypesCPPWrapper
{
    /// <summary>
    /// WirePriceWrapper class for the interface between Transact.dll and C++
    /// </summary>
    public class WirePriceWrapper : IDisposable, IWireTypes
    {
        /// <summary>
        /// Native price block freed by ReleaseNativeResources; this type does not allocate it.
        /// </summary>
        private unsafe PRICE_WIRE_STRUCT* _wirePrice;
        /// <summary>
        /// Created lazily from the block's priceFormatCode; a change to PriceFormatCode discards it
        /// so the next use rebuilds it.
        /// </summary>
        private TAPriceConverter _priceConverter = null;
        private int _exchangeID;

        #region IDisposable Members

        /// <summary>
        /// Releases the native price block and the price converter
        /// </summary>
        private unsafe void ReleaseNativeResources()
        {
            // The block is freed first and the converter disposed after; both references are
            // cleared, so a repeat Dispose does nothing.
            if (_wirePrice != null)
            {
                Marshal.FreeHGlobal(new IntPtr(_wirePrice));
                _wirePrice = null;
            }
            if (_priceConverter != null)
            {
                _priceConverter.Dispose();
                _priceConverter = null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Release the native unmanaged memory.
            ReleaseNativeResources();
        }
        /// <summary>
        /// Disposes of the Wire Price Wrapper Object resources
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Gets the ask at a given position
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="askPrice"></param>
        /// <param name="askQty"></param>
        public unsafe void GetAsk(Int16 pos, out Int32 askPrice, out UInt16 askQty)
        {
            // An out-of-range position falls back to level 0 rather than throwing.
            if ((pos >= 10) || (pos < 0)) pos = 0;

            // Depth is held as signed byte offsets from LastPrice; reading as byte and subtracting
            // 256 above 127 restores the sign, e.g. 0xFE becomes -2, so ask = LastPrice - 2.
            byte asktmp = (byte)_wirePrice->Asks[pos];

            if ((uint)asktmp > SByte.MaxValue)
            {
                askPrice = _wirePrice->LastPrice + (asktmp - 256);
            }
            else
            {
                askPrice = _wirePrice->LastPrice + asktmp;
            }
            askQty = _wirePrice->AskQty[pos];
        }

        /// <summary>
        /// Gets the bid at a given position
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="bidPrice"></param>
        /// <param name="bidQty"></param>
        public unsafe void GetBid(Int16 pos, out Int32 bidPrice, out UInt16 bidQty)
        {
            if ((pos >= 10) || (pos < 0)) pos = 0;

            byte bidtmp = (byte)_wirePrice->Bids[pos];

            // Bids use the same signed offset but subtract it: offset 3 gives LastPrice - 3,
            // offset -2 (0xFE) gives LastPrice + 2.
            if ((uint)bidtmp > SByte.MaxValue)
            {
                bidPrice = _wirePrice->LastPrice - (bidtmp - 256);
            }
            else
            {
                bidPrice = _wirePrice->LastPrice - bidtmp;
            }

            bidQty = _wirePrice->BidQty[pos];
        }
        /// <summary>
        /// Sets the ask from the position
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="askPrice"></param>
        /// <param name="askQty"></param>
        public unsafe void SetAsk(Int16 pos, Int16 askPrice, UInt16 askQty)
        {
            // Unlike GetAsk, a negative pos is not rejected here, so it indexes before the array.
            if (pos < 10)
            {
                // askPrice must already be a tick offset from LastPrice within -128..127; larger
                // values wrap when cast to sbyte, e.g. 130 is stored as -126.
                _wirePrice->Asks[pos] = (sbyte)askPrice;
                _wirePrice->AskQty[pos] = askQty;
            }
        }
        /// <summary>
        /// Sets the bid from the position
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="bidPrice"></param>
        /// <param name="bidQty"></param>
        public unsafe void SetBid(Int16 pos, Int16 bidPrice, UInt16 bidQty)
        {
            if (pos < 10)
            {
                // Same sbyte rule as SetAsk: the bid offset must lie in -128..127 or it wraps.
                _wirePrice->Bids[pos] = (sbyte)bidPrice;
                _wirePrice->BidQty[pos] = bidQty;
            }
        }
        /// <summary>
        /// Convert the ticks to a displayable price
        /// </summary>
        /// <param name="ticks"></param>
        /// <returns></returns>
        public unsafe string TicksToDisplay(int ticks)
        {
            if (_priceConverter == null)
            {
                _priceConverter = new TAPriceConverter((enumPriceFormatCode)_wirePrice->priceFormatCode);
            }
            return _priceConverter.getDisplayString(ticks);
        }
        /// <summary>
        /// Gets the divisor of the price format code
        /// </summary>
        /// <returns>int</returns>
        public unsafe int GetDivisor()
        {
            if (_priceConverter == null)
            {
                _priceConverter = new TAPriceConverter((enumPriceFormatCode)_wirePrice->priceFormatCode);
            }
            return _priceConverter.getPriceFormatCodeDivisor();
        }
        /// <summary>
        /// Converts ticks into a decimal value using the price format divisor
        /// </summary>
        /// <param name="ticks">int</param>
        /// <returns>double</returns>
        public unsafe double TicksToDecimal(int ticks)
        {
            if (_priceConverter == null)
            {
                _priceConverter = new TAPriceConverter((enumPriceFormatCode)_wirePrice->priceFormatCode);
            }
            int divisor = _priceConverter.getPriceFormatCodeDivisor();
            // A zero divisor returns the ticks unchanged instead of dividing by zero.
            if (divisor != 0)
            {
                return ((double)ticks / (double)divisor);
            }
            else
            {
                return (double)ticks;
            }

        }
        /// <summary>
        /// Converts a decimal into Price Wire value in ticks
        /// </summary>
        /// <param name="value">double</param>
        /// <returns>int</returns>
        public unsafe int DecimalToTicks(double value)
        {
            if (_priceConverter == null)
            {
                _priceConverter = new TAPriceConverter((enumPriceFormatCode)_wirePrice->priceFormatCode);
            }
            // value is multiplied by the divisor and rounded to the nearest tick, so 12.75 with
            // divisor 4 gives 51.
            return (int)Math.Round(_priceConverter.getPriceFormatCodeDivisor() * value);
        }
        /// <summary>
        /// Returns the ticks from a displayable price
        /// </summary>
        /// <param name="dspPrice"></param>
        /// <returns></returns>
        public unsafe int DisplayToTicks(string dspPrice)
        {
            if (_priceConverter == null)
            {
                _priceConverter = new TAPriceConverter((enumPriceFormatCode)_wirePrice->priceFormatCode);
            }
            return _priceConverter.priceFromDisplayString(dspPrice);
        }
        /// <summary>
        /// Resets the bids and asks to zero
        /// </summary>
        public unsafe void ResetDepth()
        {
            // Clears all ten levels; LastPrice is left as it is, so read-back prices become
            // LastPrice itself.
            for (Int32 pos = 0; pos < MaxDepth; pos++)
            {
                _wirePrice->Bids[pos] = 0;
                _wirePrice->BidQty[pos] = 0;

                _wirePrice->Asks[pos] = 0;
                _wirePrice->AskQty[pos] = 0;
            }
        }
        /// <summary>
        /// Creates a new Price Converter if one does not exist
        /// </summary>
        private unsafe void InitPriceFormater()
        {
            if (_priceConverter == null)
            {
                _priceConverter = new TAPriceConverter((enumPriceFormatCode)_wirePrice->priceFormatCode);
            }
        }


        #region Accessors
        /// <summary>
        /// Gets the max depth.
        /// </summary>
        public Int32 MaxDepth { get { return 10; } }
        /// <summary>
        /// Gets the price converter.
        /// </summary>
        public TAPriceConverter PriceConverter { get { return _priceConverter; } }
        /// <summary>
        /// Gets or Sets the price type
        /// </summary>
        public unsafe Transact.CommonEnums.enumPriceType PriceType
        {
            get { return (Transact.CommonEnums.enumPriceType)_wirePrice->PriceType; }
            // PriceType is stored as an sbyte, so enum values outside -128..127 wrap.
            set { _wirePrice->PriceType = (sbyte)(int)value; }
        }
        /// <summary>
        /// Gets or sets the exchange id.
        /// </summary>
        /// <value>The exchange id.</value>
        public unsafe Int32 ExchangeId { get { return _exchangeID; } set { _exchangeID = value; } }
        /// <summary>
        /// Gets or Sets the Price Format Code
        /// </summary>
        public unsafe Transact.CommonEnums.enumPriceFormatCode PriceFormatCode
        {
            get { return (Transact.CommonEnums.enumPriceFormatCode)_wirePrice->priceFormatCode; }
            set
            {
                if (_priceConverter != null && _wirePrice->priceFormatCode != (sbyte)(int)value)
                {
                    _priceConverter.Dispose();
                    _priceConverter = null;
                }
                _wirePrice->priceFormatCode = (sbyte)(int)value;
            }
        }
        /// <summary>
        /// Gets or Sets the Last Size
        /// </summary>
        public unsafe Int32 LastSize
        {
            // LastSize is an Int16 on the wire read as unsigned, so stored values cover 0..65535;
            // writing more wraps.
            get { return (UInt16)_wirePrice->LastSize; }
            set { _wirePrice->LastSize = (Int16)(value); }
        }
        /// <summary>
        /// Gets or Sets the Transact Transaction ID
        /// </summary>
        public unsafe Int32 TransactID
        {
            // Same unsigned 16-bit rule as LastSize: TransactID wraps above 65535.
            get { return (UInt16)_wirePrice->TransactID; }
            set { _wirePrice->TransactID = (Int16)(value); }
        }
        /// <summary>
        /// Gets or Sets the Last Price
        /// </summary>
        public unsafe Int32 LastPrice
        {
            get { return _wirePrice->LastPrice; }
            set { _wirePrice->LastPrice = (value); }
        }
        /// <summary>
        /// Gets the last price from the wire block
        /// </summary>
        public unsafe string LastPriceDisplay
        {
            get
            {
                Int32 _lastPrice = _wirePrice->LastPrice;
                if (_priceConverter == null)
                {
                    _priceConverter = new TAPriceConverter((enumPriceFormatCode)_wirePrice->priceFormatCode);
                }
                return _priceConverter.getDisplayString(_lastPrice);
            }
        }
        /// <summary>
        /// Gets or Sets the Total Volume
        /// </summary>
        public unsafe Int32 TotalVolume
        {
            get { return _wirePrice->TotalVolume; }
            set { _wirePrice->TotalVolume = (value); }
        }
        /// <summary>
        /// Gets or Sets the Time Stamp
        /// </summary>
        public unsafe Int32 TimeStamp
        {
            get { return _wirePrice->TimeStamp; }
            set { _wirePrice->TimeStamp = value; }
        }
        /// <summary>
        /// Gets or Sets the High
        /// </summary>
        public unsafe Int32 High
        {
            get { return _wirePrice->High; }
            set { _wirePrice->High = value; }
        }
        /// <summary>
        /// Gets or Sets the Low
        /// </summary>
        public unsafe Int32 Low
        {
            get { return _wirePrice->Low; }
            set { _wirePrice->Low = value; }
        }
        /// <summary>
        /// Gets the size of the Price Wire Class
        /// </summary>
        public Int32 priceSize { get { return 86; } }
        #endregion
    }
}
