/*
 * With no padding, two ints plus a 16-byte decimal make this struct 24 bytes.
 */
using System.Runtime.InteropServices;

namespace Transact.WireTypes
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WirePnL_Struct
    {
        public int pnlItemLevel;

        public int itemID;

        public decimal pnLValue;
    }
}
