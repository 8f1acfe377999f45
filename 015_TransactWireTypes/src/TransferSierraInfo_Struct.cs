using System.Runtime;
using System.Runtime.InteropServices;

namespace Transact.WireTypes
{
    /*
     * If data structures change, be sure to update
     * the static size_of method in wiretypes.cpp
     * so the correct size of the structure is returned 
     * to the caller.
     */

    public struct TransferSierraInfo_Struct
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
        public string scAccountName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
        public string scPassword;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string masterAccountKey;

    }
}
