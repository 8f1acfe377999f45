using System;
using System.Runtime.InteropServices;
using Transact;
using TransactPriceConverter;
using System.Runtime.ExceptionServices;
using Transact.CommonEnums;

namespace TAWireTypesCPPWrapper
{
    /// <summary>
    /// Wrapper Order Class for the interface between TransactAPI and C++
    /// Responsible for outgoing orders, incoming fills and cancels
    /// No constructor needs to be passed now, just use Object Initializers
    /// </summary>
    public partial class WireOrderWrapper : IDisposable
    {
        /// <summary>
        /// Native order block owned by this wrapper; every property below reads and writes it
        /// directly.
        /// </summary>
        private unsafe WireOrder* _wireOrder;
        /// <summary>
        /// The contract wrapper supplies the price format used by all tick to display conversions
        /// on this order.
        /// </summary>
        private WireContractWrapper _wireContract;

        #region CTOR
        /// <summary>
        /// CTOR
        /// </summary>
        public unsafe WireOrderWrapper()
        {
            // AllocHGlobal returns uninitialised memory, so a default WireOrder is written in
            // before any field is used.
            _wireOrder = (WireOrder*)Marshal.AllocHGlobal(sizeof(WireOrder)).ToPointer();
            *_wireOrder = new WireOrder();
            // A fresh contract is made here; replacing it through Contract later changes how
            // prices are shown.
            _wireContract = new WireContractWrapper();
        }
        #endregion CTOR

        #region Dispose
        /// <summary>
        /// Releases the native order
        /// </summary>
        private unsafe void ReleaseNativeResources()
        {
            if (_wireOrder != null)
            {
                // Byte arrays inside the native order are cleaned before the block is freed, as
                // after the free they cannot be reached.
                CleanWireByteArrays(_wireOrder);
                Marshal.FreeHGlobal(new IntPtr(_wireOrder));
            }
        }

        /// <summary>
        /// Releases the order's resources
        /// </summary>
        /// <param name="disposing"></param>

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Release the native unmanaged memory.
                if (_wireOrder != null)
                {
                    // Same path as ReleaseNativeResources; _wireOrder is then cleared, so a
                    // second Dispose does not free it again.
                    CleanWireByteArrays(_wireOrder);
                    Marshal.FreeHGlobal(new IntPtr(_wireOrder));
                    _wireOrder = null;
                }
            }
            else
            {
                // Release the native unmanaged memory. 
                ReleaseNativeResources();
            }
        }
        /// <summary>
        /// Disposes of the Wire Order Wrapper's resources
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        #endregion Dispose

        /// <summary>
        /// Convert the ticks to a displayable price
        /// </summary>
        /// <param name="ticks"></param>
        /// <returns></returns>
        public string TicksToDisplay(int ticks)
        {
            // The result depends on the contract's price format, not on the order's own
            // priceFormatCode field.
            return _wireContract.TicksToDisplay(ticks);
        }

        /// <summary>
        /// Gets the price format divisor of the contract
        /// </summary>
        /// <returns>int</returns>
        public int GetDivisor()
        {
            return _wireContract.GetDivisor();
        }
        /// <summary>
        /// wraps TicksToDisplay and makes the return double
        /// </summary>
        /// <param name="ticks">int</param>
        /// <returns>double</returns>
        public double TicksToDouble(int ticks)
        {
            return Convert.ToDouble(_wireContract.TicksToDisplay(ticks));
        }
        /// <summary>
        /// Returns the ticks from a displayable price
        /// </summary>
        /// <param name="dspPrice"></param>
        /// <returns></returns>
        public int DisplayToTicks(string dspPrice)
        {
            return _wireContract.DisplayToTicks(dspPrice);
        }
        /// <summary>
        /// Gets the non-managed WireOrder
        /// </summary>
        /// <returns></returns>
        public unsafe WireOrder* GetWireOrder()
        {
            // Hands out the raw pointer; it must not be used once this wrapper is disposed.
            return _wireOrder;
        }
        /// <summary>
        /// String conversion for debug only
        /// </summary>
        /// <returns></returns>
        public override unsafe string ToString()
        {
            // Prices appear in display form here and as raw ticks in the suffix added below.
            string rtnStr = string.Format("ActID({0}) OrderStatus({1}) OrderID({2}) OOrderID({3}) ContractInfo({4}) IsBuy({5}) Qty({6}) OrderType({7}) Price({8}) StopPrice({9})",
                                            new object[] { _wireOrder->accountID.ToString(),
                                                          ((enumOrderStatus)_wireOrder->orderStatus).ToString(),
                                                          _wireOrder->orderID.ToString(),
                                                          _wireOrder->originalOrderID.ToString(),
                                                          _wireContract.ToString(),
                                                          (_wireOrder->isBuy == 1 ? true : false).ToString(),
                                                          _wireOrder->quantity.ToString(),
                                                          ((enumOrderTypes)_wireOrder->orderType).ToString(),
                                                          TicksToDisplay(_wireOrder->price),
                                                          TicksToDisplay(_wireOrder->stopPrice)
                                                         });

            // Only filled orders also show fill price, filled and remaining quantities, and the
            // fill price in ticks.
            switch (_wireOrder->orderStatus)
            {
                case (int)enumOrderStatus.osFILLED:
                    rtnStr = string.Format("{0} FilledPrice({1}) FQty({2}) RQty({3})",
                                            new object[] { rtnStr,
                                                          TicksToDisplay(_wireOrder->filledPrice),
                                                          _wireOrder->filledQuantity.ToString(),
                                                          _wireOrder->remainingQuantity.ToString()
                                                         });
                    rtnStr = string.Format("{0} PT({1}) SPT({2}) FPT({3})",
                                            new object[] { rtnStr,
                                                          _wireOrder->price.ToString(),
                                                          _wireOrder->stopPrice.ToString(),
                                                          _wireOrder->filledPrice.ToString()
                                                         });
                    break;
                default:                 
                    rtnStr = string.Format("{0} PT({1}) SPT({2})",
                                            new object[] { rtnStr,
                                                          _wireOrder->price.ToString(),
                                                          _wireOrder->stopPrice.ToString()
                                                         });
                break;
            }

            return rtnStr;
        }
        /// <summary>
        /// Gets or Sets the Order Status Value
        /// </summary>
        /// <value>The order status.</value>
        public unsafe enumOrderStatus orderStatus
        {
            get { return (enumOrderStatus)_wireOrder->orderStatus; }
            set { _wireOrder->orderStatus = (Int32)value; }
        }
        /// <summary>
        /// Gets or Sets the Order Experation Date
        /// </summary>
        /// <value>The exp date.</value>
        public unsafe double experationDate
        {
            get { return _wireOrder->experationDate; }
            set { _wireOrder->experationDate = value; }
        }
        /// <summary>
        /// Gets or Sets the Order Type
        /// </summary>
        public unsafe enumOrderTypes orderType
        {
            get { return (enumOrderTypes)_wireOrder->orderType; }
            set { _wireOrder->orderType = (Int32)value; }
        }
        /// <summary>
        /// Gets or Sets the Order Restriction
        /// </summary>
        public unsafe enumOrderRestrictions orderRestriction
        {
            get { return (enumOrderRestrictions)_wireOrder->orderRestriction; }
            set { _wireOrder->orderRestriction = (Int32)value; }
        }
        /// <summary>
        /// Gets or Sets the Filled Quantity
        /// </summary>
        public unsafe Int32 filledQuantity
        {
            get { return _wireOrder->filledQuantity; }
            set { _wireOrder->filledQuantity = value; }
        }
        /// <summary>
        /// Gets or Sets the Filled Price
        /// </summary>
        public unsafe Int32 filledPrice
        {
            get { return _wireOrder->filledPrice; }
            set { _wireOrder->filledPrice = value; }
        }
        /// <summary>
        /// Gets or Sets the Time Filled Date
        /// </summary>
        public unsafe DateTime filledTime
        {
            // Filled time is held natively as an OLE Automation date double; FromOADate throws for
            // values outside its range.
            get { return DateTime.FromOADate(_wireOrder->filledTime); }
            set { _wireOrder->filledTime = value.ToOADate(); }
        }
        /// <summary>
        /// Gets or Sets the Order Price
        /// </summary>
        public unsafe Int32 price
        {
            get { return _wireOrder->price; }
            set { _wireOrder->price = value; }
        }
        /// <summary>
        /// Gets or Sets the order is IsBuy
        /// </summary>
        public unsafe bool isBuy
        {
            // Native flag is an Int32 where only 1 reads as true; any other nonzero value reads as
            // false.
            [return: MarshalAs(UnmanagedType.U1)]
            get { bool rtnVal = ((_wireOrder->isBuy == 1) ? true : false); return rtnVal; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { bool valBln = true; Int32 valInt = ((value == valBln) ? 1 : 0); _wireOrder->isBuy = valInt; }
        }
        /// <summary>
        /// Gets or Sets the sent Time
        /// </summary>
        public unsafe DateTime sentTime
        {
            // Stored as an OLE Automation date double, like filledTime.
            get { return DateTime.FromOADate(_wireOrder->sentTime); }
            set { _wireOrder->sentTime = value.ToOADate(); }
        }
        /// <summary>
        /// Gets or Sets the order Quantity
        /// </summary>
        public unsafe Int32 quantity
        {
            get { return _wireOrder->quantity; }
            set { _wireOrder->quantity = value; }
        }
        /// <summary>
        /// Gets or Sets the Expected Quantity
        /// </summary>
        public unsafe Int32 expectedQuantity
        {
            get { return _wireOrder->expectedQuantity; }
            set { _wireOrder->expectedQuantity = value; }
        }
        /// <summary>
        /// Gets or Sets the Original Quantity
        /// </summary>
        public unsafe Int32 originalQuantity
        {
            get { return _wireOrder->originalQuantity; }
            set { _wireOrder->originalQuantity = value; }
        }
        /// <summary>
        /// Gets or Sets the order ID
        /// </summary>
        public unsafe Int32 orderID
        {
            get { return _wireOrder->orderID; }
            set { _wireOrder->orderID = value; }
        }
        /// <summary>
        /// Gets or Sets the Original Order ID
        /// </summary>
        public unsafe Int32 originalOrderID
        {
            get { return _wireOrder->originalOrderID; }
            set { _wireOrder->originalOrderID = value; }
        }
        /// <summary>
        /// Gets or Sets the Order Is Open
        /// </summary>
        public unsafe bool isOpen
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { bool rtnVal = ((_wireOrder->isOpen == 1) ? true : false); return rtnVal; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { bool valBln = true; Int32 valInt = ((value == valBln) ? 1 : 0); _wireOrder->isOpen = valInt; }
        }
        /// <summary>
        /// Gets or Sets the remaining quantity
        /// </summary>
        public unsafe Int32 remainingQuantity
        {
            get { return _wireOrder->remainingQuantity; }
            set { _wireOrder->remainingQuantity = value; }
        }
        /// <summary>
        /// Gets or Sets the order stop price
        /// </summary>
        public unsafe Int32 stopPrice
        {
            get { return _wireOrder->stopPrice; }
            set { _wireOrder->stopPrice = value; }
        }
        /// <summary>
        /// Gets or Sets the Trade ID
        /// </summary>
        public unsafe Int32 tradeID
        {
            get { return _wireOrder->tradeID; }
            set { _wireOrder->tradeID = value; }
        }
        /// <summary>
        /// Gets or Sets the Account ID
        /// </summary>
        public unsafe Int32 accountID
        {
            get { return _wireOrder->accountID; }
            set { _wireOrder->accountID = value; }
        }
        /// <summary>
        /// Gets or Sets the contract information
        /// </summary>
        public WireContractWrapper Contract
        {
            get { return _wireContract; }
            set { _wireContract = value; }
        }
        /// <summary>
        /// Gets or Sets the API Order ID
        /// </summary>
        public unsafe int apiOrderID
        {
            get
            {
                // The API order ID is kept in the dateTransRcvd double and cut back to int on
                // read, so any fraction there is lost.
                return (int)_wireOrder->dateTransRcvd;
            }
            set
            {
                // The same value is also copied into the contract's tradingCloses field, so both
                // fields change together.
                _wireContract.tradingCloses = (double)value;
                _wireOrder->dateTransRcvd = (double)value;
            }
        }
        /// <summary>
        /// Gets the display price.
        /// </summary>
        /// <value>The display price.</value>
        public unsafe string displayPrice
        {
            get
            {
                return _wireContract.TicksToDisplay(_wireOrder->price);
            }
        }
        /// <summary>
        /// Gets the display stop price.
        /// </summary>
        /// <value>The display stop price.</value>
        public unsafe string displayStopPrice
        {
            get
            {
                return _wireContract.TicksToDisplay(_wireOrder->stopPrice);
            }
        }
        /// <summary>
        /// Gets the display fill price.
        /// </summary>
        /// <value>The display fill price.</value>
        public unsafe string displayFillPrice
        {
            get
            {
                return _wireContract.TicksToDisplay(_wireOrder->filledPrice);
            }
        }
        /// <summary>
        /// Gets or Sets the Contract ID
        /// </summary>
        public unsafe int contractID
        {
            get
            {
                return _wireOrder->contractID;
            }
            set
            {
                // Keeps the contract and the native order on the same contractID; setting only one
                // would let them drift.
                _wireContract.contractID = value;
                _wireOrder->contractID = value;
            }
        }
        /// <summary>
        /// Gets or Sets the Price Format Code
        /// </summary>
        public unsafe enumPriceFormatCode priceFormatCode
        {
            set
            {
                // Updates the contract first so display conversions follow the new format at once.
                _wireContract.priceFormatCode = value;
                _wireOrder->priceFormatCode = (Int32)value;
            }

            get
            {
                // Read from the native order, not from the contract, which Contract can replace
                // with a different format.
                return (enumPriceFormatCode)_wireOrder->priceFormatCode;
            }
        }
    }
}
