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
    public struct WirePrice_Struct
    {
        public byte priceType;

        public byte priceFormatCode;

        public ushort lastSize;

        public ushort transactID;

        public int lastPrice;

        public int totalVolume;

        public int timeStamp;

        public int high;

        public int low;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] bidPrices;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public ushort[] bidQty;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] askPrices;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public ushort[] askQty;

    }
}
