using System;
using Transact;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace TAWireTypesCPPWrapper
{
    /// <summary>
    /// WirePriceSubscribe Class
    /// </summary>
    public class WirePriceSubscribe : IDisposable, IWireTypes
    {
        /// <summary>
        /// Native subscription block; this type does not allocate it, so property access before one
        /// is assigned dereferences null.
        /// </summary>
        private unsafe WireSubscription_Struct* _subscription;

        #region IDisposable Members

        /// <summary>
        /// Releases the native subscription block
        /// </summary>
        private unsafe void ReleaseNativeResources()
        {
            // The pointer is cleared after the free, so a second Dispose frees nothing.
            Marshal.FreeHGlobal(new IntPtr(_subscription));
            _subscription = null;
        }

        /// <summary>
        /// Lets a corrupted-state exception from the native free be caught instead of ending the
        /// process.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            // Both branches free the same block; the disposing flag changes nothing here.
            if (disposing)
            {
                // Release the native unmanaged memory.
                Marshal.FreeHGlobal(new IntPtr(_subscription));
                _subscription = null;
            }
            else
            {
                // Release the native unmanaged memory. 
                ReleaseNativeResources();
            }
        }
        /// <summary>
        /// Disposes of the Wire Price Subscribe Object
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
        /// Gets or sets the exchange ID.
        /// </summary>
        /// <value>The exchange ID.</value>
        public unsafe int exchangeID { get { return _subscription->exchangeID; } set { _subscription->exchangeID = value; } }
        /// <summary>
        /// Gets or sets the contract ID.
        /// </summary>
        /// <value>The contract ID.</value>
        public unsafe int contractID { get { return _subscription->contractID; } set { _subscription->contractID = value; } }
        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>The size.</value>
        public static Int32 size { get { return 108; } }
    }
}
