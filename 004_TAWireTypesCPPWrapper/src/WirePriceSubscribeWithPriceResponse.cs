using System;
using Transact.CommonEnums;
using Transact;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace TAWireTypesCPPWrapper
{
    /// <summary>
    /// WirePriceSubscribeWithPriceResponse Class
    /// </summary>
    public class WirePriceSubscribeWithPriceResponse : IDisposable, IWireTypes
    {
        /// <summary>
        /// Native response block not allocated by this type; it must be assigned before its
        /// properties are read.
        /// </summary>
        private unsafe PriceSubscribeWithPrice_Struct* _subscribeResponse;

        #region IDisposable Members

        /// <summary>
        /// Releases the native subscribe response block
        /// </summary>
        private unsafe void ReleaseNativeResources()
        {
            // Frees the response block; a null pointer is accepted by FreeHGlobal.
            Marshal.FreeHGlobal(new IntPtr(_subscribeResponse));
        }

        /// <summary>
        /// Lets a corrupted-state exception raised during the free be caught.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            // Both branches free the same pointer, which is not cleared afterwards.
            if (disposing)
            {
                // Release the native unmanaged memory.
                Marshal.FreeHGlobal(new IntPtr(_subscribeResponse));
                _subscribeResponse = null;
            }
            else
            {
                // Release the native unmanaged memory. 
                ReleaseNativeResources();
            }
        }
        /// <summary>
        /// Disposes of the method's resources.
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
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public unsafe enumErrors errorCode { get { return (enumErrors)_subscribeResponse->errorCode; } set { _subscribeResponse->errorCode = (int)value; } }
        /// <summary>
        /// Gets or sets the contract ID.
        /// </summary>
        /// <value>The contract ID.</value>
        public unsafe int contractID { get { return _subscribeResponse->contractID; } set { _subscribeResponse->contractID = value; } }
    }
}
