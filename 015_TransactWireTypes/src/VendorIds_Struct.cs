using System.Runtime.InteropServices;

namespace Transact.WireTypes
{
    /*
     * If data structures change, be sure to update
     * the static size_of method in wiretypes.cpp
     * so the correct size of the structure is returned 
     * to the caller.
     */

    public struct VendorIDs_Struct
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string productionID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string demoID;
    }
}
