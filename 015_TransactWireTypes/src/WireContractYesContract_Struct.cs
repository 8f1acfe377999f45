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
    public struct WireContractYesContract_Struct
    {
        public int m_Size;

        public short m_month;

        public short m_year;

        public int m_Strike;

        public int m_IsPut;

        public int m_ExchangeID;

        public int m_contractType;

        public int m_priceFormatCode;

        public double m_expiration;

        public double m_tradingCloses;

        public int m_Id;

        public double m_tickValue;

        public int i1;

        public int m_currency;
    }
}
