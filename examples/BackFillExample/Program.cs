// Example of the back-fill client: starts the stand-in back-fill server on this machine, connects
// TABackFillServerAPI to it, requests bars (sync) and ticks (async) and prints them.
// Usage: BackFillExample.exe [address]   (default 127.0.0.1)
using System;
using System.Threading;
using Transact.BackFillServer.Client;
using Transact.BackFillServer.StandIn;

static class Program
{
    static void Main(string[] args)
    {
        string address = args.Length > 0 ? args[0] : "127.0.0.1";
        var server = new BackFillStandInServer(address, 0) { RecordsInChunk = 4 };
        server.Start();
        var api = new TABackFillServerAPI(address, server.Port);
        var ticksEnded = new ManualResetEvent(false);
        api.OnRequestStarted += (id, type, records, chunk) => Console.WriteLine("request {0}: {1} x {2}, {3} a chunk", id, records, type, chunk);
        api.OnMinBarCallBack += (id, bars) =>
        {
            foreach (var b in bars)
                Console.WriteLine("bar  {0} {1} O {2} H {3} L {4} C {5} V {6}", b.Symbol, b.PriceTimeStamp, b.BarOpenPrice, b.BarHighPrice, b.BarLowPrice, b.BarClosePrice, b.BarVolume);
        };
        api.OnTicksCallBack += (id, ticks) =>
        {
            foreach (var t in ticks)
                Console.WriteLine("tick {0} {1} {2} x {3} bid {4} ask {5}", t.Symbol, t.PriceTimeStamp, t.LastPrice, t.LastSize, t.BestBid, t.BestAsk);
        };
        api.OnRequestEnded += (id, type) => { if (id == 2) ticksEnded.Set(); };

        int exitCode = 1;
        if (api.ConnectToBackFillServer())
        {
            long start = 1700000000 - 1700000000 % 60;
            api.SendSyncRequest(42, start, start + 10 * 60, 1);
            if (api.SendAsyncRequest(42, start, start + 10, 0, 2) && ticksEnded.WaitOne(10000))
                exitCode = 0;
        }
        else Console.WriteLine("could not connect to {0}:{1}", address, server.Port);
        server.Dispose();
        // The client's session threads are foreground and the client has no disconnect.
        Environment.Exit(exitCode);
    }
}
