using System;
using Transact.CommonEnums;
using Transact;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace TAWireTypesCPPWrapper
{
    /// <summary>
    /// WirePriceSubscribeResponse Class
    /// </summary>
    public class WirePriceSubscribeResponse : IDisposable, IWireTypes
    {
        /// <summary>
        /// Native response block; it is not allocated by this type, so it must be assigned before
        /// errorCode or contractID is used.
        /// </summary>
        private unsafe PriceSubscribeResponse_Struct* _subscribeResponse;

        #region IDisposable Members

        /// <summary>
        /// Releases the native subscribe response block
        /// </summary>
        private unsafe void ReleaseNativeResources()
        {
            // Frees the response block; FreeHGlobal on a null pointer does nothing.
            Marshal.FreeHGlobal(new IntPtr(_subscribeResponse));
        }

        /// <summary>
        /// Allows a corrupted-state exception raised while freeing native memory to be caught.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            // Both branches end in the same free; Dispose then clears the pointer, so a second call
            // frees nothing.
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
