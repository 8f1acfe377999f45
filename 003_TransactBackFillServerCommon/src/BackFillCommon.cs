/*
 * Declares the numeric codes and fixed-shape structs for backfill traffic: a request packet, start
 * and end responses that each carry a copy of that request, and per-record tick and one-minute-bar
 * layouts. The structs hold enum values as plain ints, so the packets carry the numbers, not the
 * names.
 */
namespace Transact.BackFillServer.Common
{
    public enum BackFillServerRequestTypes
    {
        Tick = 0, OneMinBar
    }

    public enum BackFillServerPacketTypes
    {
        /// <summary>
        /// Start is 0 and each later member is one higher (NextBatch is 5), so inserting or
        /// reordering members renumbers every member after it.
        /// </summary>
        Start = 0, Data, End, Request, SessionConnected, NextBatch
    }

    public enum ResultTypes
    {
        Sync = 0, ASync
    }

    public class BackFillCommon
    {
        /// <summary>
        /// A C# struct with no StructLayout attribute is laid out sequentially, so the field order
        /// here is the marshaled layout, and reordering fields changes it.
        /// </summary>
        public struct RequestPacket
        {
            public int reqType;
            public int contractID;
            public long start;
            public long end;
            public int userDefID;
            public int serverID;
            public int resultType;
            public int ticksInBars;
        }

        public struct StartResponsePacket
        {
            public RequestPacket reqPacket;
            public int numRecords;
            public int recsInChunks;
        }

        public struct EndResponsePacket
        {
            public RequestPacket reqPacket;
        }

        public struct TransferTick
        {
            /// <summary>
            /// When marshaled, Symbol takes a fixed 15-character inline buffer that includes the
            /// terminating null, so longer symbols are cut to 14 characters.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 15)]
	        public string    Symbol;
	        public int         ContractID;
            public int         PriceFormatCode;
            public int         LastPrice;
            public int         LastSize;
            public int         High;
            public int         Low;
            public int         TotalVolume;
            public int         NetChange;
            public int         ExchangeTimeStamp;  
            public long        PriceTimeStamp;
            public double      TickValue;
            public int         BestBid;
            public int         BestAsk;
			public int	     TicksInBar;
			public int	     BarOpen;
        }

        public struct TransferMinBar
        {
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 15)]
	        public string    Symbol;
	        public int         ContractID;
            public int         PriceFormatCode;
            public int         BarHighPrice;
            public int         BarLowPrice;
            public int         BarVolume;
            public int         BarOpenPrice;
            public int         BarClosePrice;
            public int         BarTicks;
            public long        PriceTimeStamp;
            public double      TickValue;
        }
    }
}
