/*
 * Runs the back-fill client TABackFillServerAPI against BackFillStandInServer on the loopback
 * address. Each test starts a server on a free port, points a new client at it, and closes the
 * server in Dispose. The tests check four things: a sync request returns only after all its
 * records arrive in one callback; async requests raise one callback per chunk and then an end
 * event; a server drop makes a waiting sync request return false, and the same client can
 * reconnect; and a refused connection reports its reason.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Transact.BackFillServer.Client;
using Transact.BackFillServer.Common;
using Transact.BackFillServer.StandIn;
using Xunit;

namespace Tests.TransactBackFillServerClient
{
    public class BackFillClientTests : IDisposable
    {
        /// <summary>
        /// Every request starts here. Expected bar times step from it by 60 and tick times by 1.
        /// </summary>
        const long Start = 1700000040;
        /// <summary>
        /// Port 0 lets the system choose a free port, which is read back through Port. Three
        /// records per chunk splits results, so 7 ticks come as 3, 3 and 1.
        /// </summary>
        readonly BackFillStandInServer _Server = new BackFillStandInServer("127.0.0.1", 0) { RecordsInChunk = 3 };
        readonly TABackFillServerAPI _Api;

        public BackFillClientTests()
        {
            Assert.True(_Server.Start());
            _Api = new TABackFillServerAPI("127.0.0.1", _Server.Port);
        }

        // Closing the server's sessions ends the client's session threads too.
        public void Dispose() => _Server.Dispose();

        [Fact]
        public async Task SyncRequestsDeliverAllChunksInOneCallback()
        {
            var bars = new List<List<BackFillCommon.TransferMinBar>>();
            var ticks = new List<List<BackFillCommon.TransferTick>>();
            var started = new ConcurrentQueue<int[]>();
            _Api.OnMinBarCallBack += (id, q) => bars.Add(q.ToList());
            _Api.OnTicksCallBack += (id, q) => ticks.Add(q.ToList());
            // Each start event records the request ID, the record count and the chunk size.
            _Api.OnRequestStarted += (id, type, n, chunk) => started.Enqueue(new[] { id, n, chunk });
            Assert.True(_Api.ConnectToBackFillServer());

            // The last request takes the first one's finished ID again.
            var run = Task.Run(() => _Api.SendSyncRequest(7, Start, Start + 10 * 60, 1)
                && _Api.SendSyncRequest(7, Start, Start + 8, 4, 2)
                && _Api.SendSyncRequest(7, Start, Start + 4 * 60, 1));
            // A 10-second delay turns a hung request into a failure instead of a test that never
            // ends.
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000)));
            Assert.True(await run);

            // The first request gets ID 1 and reports 10 records, one per minute over 10 minutes,
            // sent in chunks of 3.
            Assert.Equal(new[] { 1, 10, 3 }, started.First());
            // Although the server sends chunks of three, each sync request raises one callback
            // holding all its records.
            Assert.Equal(new[] { 10, 4 }, bars.Select(b => b.Count));
            Assert.Equal(8, Assert.Single(ticks).Count);
        }

        [Fact]
        public async Task ADropReleasesAWaitingSyncRequestAndTheClientConnectsAgain()
        {
            // The server is disposed as soon as request 1 reports its start.
            _Api.OnRequestStarted += (id, type, n, chunk) => { if (id == 1) _Server.Dispose(); };
            Assert.True(_Api.ConnectToBackFillServer());

            var run = Task.Run(() => _Api.SendSyncRequest(7, Start, Start + 10 * 60, 1));
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000)));
            Assert.False(await run);

            // A new server on the same port; the same client object reconnects and completes a
            // request.
            using (var server = new BackFillStandInServer("127.0.0.1", _Server.Port))
            {
                Assert.True(server.Start());
                Assert.True(_Api.ConnectToBackFillServer());
                Assert.True(_Api.SendSyncRequest(7, Start, Start + 60, 2));
            }
        }

        [Fact]
        public void AsyncRequestsStreamChunksUntilEnd()
        {
            var chunks = new ConcurrentQueue<string>();
            var barTimes = new List<long>();
            var tickTimes = new List<long>();
            var ended = new CountdownEvent(2);
            _Api.OnMinBarCallBack += (id, q) => { chunks.Enqueue("bars" + id + ":" + q.Count); barTimes.AddRange(q.Select(x => x.PriceTimeStamp)); };
            _Api.OnTicksCallBack += (id, q) => { chunks.Enqueue("ticks" + id + ":" + q.Count); tickTimes.AddRange(q.Select(x => x.PriceTimeStamp)); };
            _Api.OnRequestEnded += (id, type) => ended.Signal();
            Assert.True(_Api.ConnectToBackFillServer());

            Assert.True(_Api.SendAsyncRequest(3, Start, Start + 5 * 60, 11));
            Assert.True(_Api.SendAsyncRequest(BackFillServerRequestTypes.Tick, 3, Start, Start + 7, 12));
            Assert.True(ended.Wait(10000));

            // Each chunk raises its own callback: 5 bars come as 3 and 2, and 7 ticks as 3, 3 and
            // 1.
            Assert.Equal(new[] { "bars11:3", "bars11:2" }, chunks.Where(c => c.StartsWith("bars")));
            Assert.Equal(new[] { "ticks12:3", "ticks12:3", "ticks12:1" }, chunks.Where(c => c.StartsWith("ticks")));
            // Bars carry Start + 60 * i and ticks Start + i, in order and with none missing.
            Assert.Equal(Enumerable.Range(0, 5).Select(i => Start + 60 * i), barTimes);
            Assert.Equal(Enumerable.Range(0, 7).Select(i => Start + i), tickTimes);
        }

        [Fact]
        public void ConnectingToAClosedPortFailsWithTheDisconnectReason()
        {
            // Binds a free loopback port and releases it at once, leaving a port that nothing
            // listens on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var api = new TABackFillServerAPI("127.0.0.1", port);
            string reason = null;
            api.OnServerDisConnected += r => reason = r;

            Assert.False(api.ConnectToBackFillServer());
            Assert.StartsWith("ConnectToServer SocketError", reason);
            Assert.False(api.IsConnected);
            // Without a connection, the request is refused with false.
            Assert.False(api.SendAsyncRequest(1, Start, Start + 60, 1));
        }
    }
}
