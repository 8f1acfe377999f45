using System;
using Transact;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace TAWireTypesCPPWrapper
{
    /// <summary>
    /// Class for sending a request for an API Vendor ID for authentication purposes
    /// </summary>
    public class WirePriceAPIVendorID : IWireTypes, IDisposable
    {
        /// <summary>
        /// This type never allocates this pointer, so it is null until something else sets it.
        /// </summary>
        private unsafe PriceAPIVendorID_Struct* _apiVendorID;
        #region IDisposable Members

        /// <summary>
        /// Releases the native vendor ID block
        /// </summary>
        private unsafe void ReleaseNativeResources()
        {
            // FreeHGlobal on a null pointer does nothing, so disposing before a block is assigned
            // is harmless.
            Marshal.FreeHGlobal(new IntPtr(_apiVendorID));
        }

        /// <summary>
        /// Allows a corrupted-state exception raised during the free to be caught instead of ending
        /// the process.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Release the native unmanaged memory.
                Marshal.FreeHGlobal(new IntPtr(_apiVendorID));
                _apiVendorID = null;
            }
            else
            {
                // Release the native unmanaged memory. 
                ReleaseNativeResources();
            }
        }
        /// <summary>
        /// Disposes of the WirePriceAPIVendorID's resources
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
