/*
 * Bid and ask depth as four integer arrays, each marshalled inline as a fixed ten-element block.
 */
using System.Runtime.InteropServices;

namespace Transact.WireTypes
{
    public struct structDepthDetailDef
    {
        /// <summary>
        /// When marshalled, each array must hold exactly 10 elements to match the declared inline
        /// length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] bidPrices;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] bidSizes;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] askPrices;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] askSizes;
    }
}
