using System.Runtime.InteropServices;

namespace Transact.WireTypes
{
    /*
     * Due to some processor idiosyncracies, we have to make 
     * the structure packing 1 byte. Any time that we make 
     * changes to the structure, we have to adjust the sizeof
     * function that is located in the wiretypes dll.
     * 
     * To discover what this value should be set to write a small console
     * application that writes sizeof to a file. By default, rebuild the
     * project and then view the output file to find the current size of 
     * the structure. Then make the change to retypes and rebuild the dll 
     * to see the actual structure size. Repeat until all go.
     */
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct YesWirePrice_Struct
    {
        public int m_MessageSize;

        public int m_high;
        public int m_low;
        public int m_last;
        public int m_lastSize;

        public int m_volume;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] m_bidSize;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] m_askSize;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] m_bid;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] m_ask;

        public WireContractYesContract_Struct m_YesContract;

    }
}
