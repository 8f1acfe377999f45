/*
 * Carries identification, logging settings and request and price counters as a sequential struct,
 * with strings marshalled as fixed inline character buffers.
 */
using System.Runtime.InteropServices;

namespace Transact.WireTypes
{
    public struct TransferStatus
    {
        /// <summary>
        /// ByValTStr embeds a 50-character buffer; longer values are truncated, and the last slot
        /// holds the terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string MachineName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string AppName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
        public string ServerRequestQueue;

        public int ServerType;

        public int ProcessID;

        public int LoggingLevel;

        public int MonitorLoggingLevel;

        public int TotalRequests;

        public int MonitorRefreshRate;

        #region Price Server Stats

        public int TotalPricesSent;

        public int TotalDepthPricesSent;

        public int TotalSettlementPricesSent;

        #endregion
    }
}
