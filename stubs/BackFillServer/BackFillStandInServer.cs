// Stand-in for the back-fill server, which is not in the project. It runs on the project's own
// TATcpServer and answers TABackFillServerAPI requests with bars or ticks computed from the
// request. Times are Unix seconds, end exclusive: one bar per minute, one tick per second.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Transact.BackFillServer.Common;
using Transact.Communications.TCP;
using Transact.Utilities.Serialize;

namespace Transact.BackFillServer.StandIn
{
    public class BackFillStandInServer : IDisposable
    {
        class Pending
        {
            public BackFillCommon.RequestPacket Request;
            public Queue<byte[]> Chunks = new Queue<byte[]>();
        }

        readonly TATcpServer _Server;
        readonly List<TATcpSession> _Sessions = new List<TATcpSession>();
        readonly Dictionary<int, Pending> _Pending = new Dictionary<int, Pending>();
        int _LastServerID;

        public int Port { get; private set; }
        public int RecordsInChunk { get; set; }

        /// <summary>
        /// Port 0 takes a free port of the address.
        /// </summary>
        public BackFillStandInServer(string address, int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(Dns.GetHostAddresses(address)[0], 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            RecordsInChunk = 100;
            _Server = new TATcpServer(address, port, 65536);
            _Server.OnServerSessionConnectedEventHandler += OnSessionConnected;
        }

        public bool Start()
        {
            return _Server.StartServer();
        }

        public void Dispose()
        {
            _Server.StopServer();
            lock (_Sessions)
                foreach (var session in _Sessions)
                    session.Dispose();
        }

        void OnSessionConnected(TATcpSession session)
        {
            lock (_Sessions)
                _Sessions.Add(session);
            session.OnNewPacketEventHandler += OnNewPacket;
            session.SendBytes((short)BackFillServerPacketTypes.SessionConnected, new byte[0]);
        }

        void OnNewPacket(TATcpSession session, TcpRawPacket packet)
        {
            var request = (BackFillCommon.RequestPacket)Serializers.RawDeserialize(packet.PacketData, typeof(BackFillCommon.RequestPacket));
            switch ((BackFillServerPacketTypes)packet.PacketType)
            {
                case BackFillServerPacketTypes.Request:
                    request.serverID = Interlocked.Increment(ref _LastServerID);
                    var records = request.reqType == (int)BackFillServerRequestTypes.Tick ? Ticks(request) : Bars(request);
                    var pending = new Pending { Request = request };
                    for (int i = 0; i < records.Count; i += RecordsInChunk)
                        pending.Chunks.Enqueue(Chunk(request, records.GetRange(i, Math.Min(RecordsInChunk, records.Count - i))));
                    lock (_Pending)
                        _Pending[request.serverID] = pending;
                    var start = new BackFillCommon.StartResponsePacket { reqPacket = request, numRecords = records.Count, recsInChunks = RecordsInChunk };
                    session.SendBytes((short)BackFillServerPacketTypes.Start, Serializers.RawSerialize(start));
                    SendNextBatch(session, request.serverID);
                    break;
                case BackFillServerPacketTypes.NextBatch:
                    SendNextBatch(session, request.serverID);
                    break;
            }
        }

        /// <summary>
        /// Sends the next chunk of a request, or its End once every chunk went out.
        /// </summary>
        void SendNextBatch(TATcpSession session, int serverID)
        {
            Pending pending;
            lock (_Pending)
            {
                if (!_Pending.TryGetValue(serverID, out pending))
                    return;
                if (pending.Chunks.Count == 0)
                    _Pending.Remove(serverID);
            }
            if (pending.Chunks.Count > 0)
                session.SendBytes((short)BackFillServerPacketTypes.Data, pending.Chunks.Dequeue());
            else
                session.SendBytes((short)BackFillServerPacketTypes.End,
                    Serializers.RawSerialize(new BackFillCommon.EndResponsePacket { reqPacket = pending.Request }));
        }

        /// <summary>
        /// The uncompressed size as an Int64, then the request header and records, deflated.
        /// </summary>
        static byte[] Chunk(BackFillCommon.RequestPacket request, List<byte[]> records)
        {
            var raw = new MemoryStream();
            raw.Write(Serializers.RawSerialize(request), 0, Marshal.SizeOf(request));
            foreach (var record in records)
                raw.Write(record, 0, record.Length);
            var packet = new MemoryStream();
            packet.Write(BitConverter.GetBytes(raw.Length), 0, 8);
            using (var deflate = new DeflateStream(packet, CompressionMode.Compress, true))
                raw.WriteTo(deflate);
            return packet.ToArray();
        }

        static int Price(int contractID, long time)
        {
            return 10000 + contractID % 100 * 100 + (int)(time / 60 % 30) * 3 + (int)(time % 7);
        }

        static int Size(long time)
        {
            return 1 + (int)(time % 5);
        }

        static List<byte[]> Bars(BackFillCommon.RequestPacket request)
        {
            var bars = new List<byte[]>();
            for (long minute = request.start - request.start % 60; minute < request.end; minute += 60)
            {
                var bar = new BackFillCommon.TransferMinBar
                {
                    Symbol = "C" + request.contractID, ContractID = request.contractID, PriceFormatCode = 2,
                    BarOpenPrice = Price(request.contractID, minute), BarClosePrice = Price(request.contractID, minute + 59),
                    BarHighPrice = int.MinValue, BarLowPrice = int.MaxValue, BarTicks = 60,
                    PriceTimeStamp = minute, TickValue = 0.01
                };
                for (long second = minute; second < minute + 60; second++)
                {
                    bar.BarHighPrice = Math.Max(bar.BarHighPrice, Price(request.contractID, second));
                    bar.BarLowPrice = Math.Min(bar.BarLowPrice, Price(request.contractID, second));
                    bar.BarVolume += Size(second);
                }
                bars.Add(Serializers.RawSerialize(bar));
            }
            return bars;
        }

        /// <summary>
        /// With ticksInBars above zero, ticks are grouped into bars of that many ticks: TicksInBar
        /// counts within the bar and BarOpen is its first price.
        /// </summary>
        static List<byte[]> Ticks(BackFillCommon.RequestPacket request)
        {
            var ticks = new List<byte[]>();
            int first = Price(request.contractID, request.start), high = first, low = first, volume = 0, barOpen = first;
            for (long second = request.start; second < request.end; second++)
            {
                int price = Price(request.contractID, second), n = ticks.Count;
                if (request.ticksInBars > 0 && n % request.ticksInBars == 0)
                    barOpen = price;
                high = Math.Max(high, price);
                low = Math.Min(low, price);
                volume += Size(second);
                ticks.Add(Serializers.RawSerialize(new BackFillCommon.TransferTick
                {
                    Symbol = "C" + request.contractID, ContractID = request.contractID, PriceFormatCode = 2,
                    LastPrice = price, LastSize = Size(second), High = high, Low = low, TotalVolume = volume,
                    NetChange = price - first, ExchangeTimeStamp = (int)second, PriceTimeStamp = second, TickValue = 0.01,
                    BestBid = price - 1, BestAsk = price + 1,
                    TicksInBar = request.ticksInBars > 0 ? n % request.ticksInBars + 1 : 0,
                    BarOpen = request.ticksInBars > 0 ? barOpen : 0
                }));
            }
            return ticks;
        }
    }
}
