/*
 * Exercises TATcpServer and TATcpSession over loopback TCP. The constructor finds a free port by
 * briefly binding a listener to port 0 and starts a server there. For each accepted session it
 * records the session, and each packet's type and payload, in blocking collections that tests wait
 * on with 5-second timeouts. Tests connect either with a TATcpSession client or with a raw
 * TcpClient that writes frames built by TcpRawPacketWriter and reads the server's frames through
 * ReadFrame. Dispose stops the server and closes the raw client and the sessions still held in the
 * collection.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Transact.Communications;
using Transact.Communications.TCP;
using Transact.CommonEnums;
using Xunit;

namespace Tests.TransactCommunications
{
    public class TcpSessionTests : IDisposable
    {
        readonly TATcpServer _Server;
        readonly BlockingCollection<TATcpSession> _Sessions = new BlockingCollection<TATcpSession>();
        /// <summary>
        /// Each entry is the packet type as an int and the payload of one packet received by any
        /// server session.
        /// </summary>
        readonly BlockingCollection<Tuple<int, byte[]>> _Packets = new BlockingCollection<Tuple<int, byte[]>>();
        readonly int _Port;
        TcpClient _Raw;

        public TcpSessionTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            // Stopping the probe frees the port the system chose, so the server can bind to it.
            probe.Stop();
            _Server = new TATcpServer("127.0.0.1", _Port, 4096);
            _Server.OnServerSessionConnectedEventHandler += s =>
            {
                // The session reuses its packet object: handlers copy what they keep.
                s.OnNewPacketEventHandler += (sender, p) => _Packets.Add(Tuple.Create((int)p.PacketType, p.PacketData));
                _Sessions.Add(s);
            };
            Assert.True(_Server.StartServer());
        }

        public void Dispose()
        {
            _Server.StopServer();
            _Raw?.Close();
            foreach (var s in _Sessions)
                s.Dispose();
        }

        TATcpSession Accepted()
        {
            // Waits up to 5 seconds for the next accepted session and puts it back at the end of
            // the queue. This way Dispose still disposes it and a later take can find it again.
            Assert.True(_Sessions.TryTake(out var session, 5000));
            _Sessions.Add(session);
            return session;
        }

        byte[] ReadFrame(NetworkStream stream, out byte type)
        {
            // A frame from the server starts with a 3-byte header: the type byte, then a 16-bit
            // payload length in BitConverter's byte order. For example, header bytes 7, 3, 0 on a
            // little-endian machine mean a type-7 frame with 3 payload bytes.
            var header = ReadExactly(stream, 3);
            type = header[0];
            return ReadExactly(stream, BitConverter.ToUInt16(header, 1));
        }

        static byte[] ReadExactly(NetworkStream stream, int count)
        {
            var data = new byte[count];
            for (int read = 0; read < count;)
            {
                // Read may return fewer bytes than requested, so the loop continues. A return of 0
                // means the peer closed, and the assertion then fails instead of looping forever.
                int n = stream.Read(data, read, count - read);
                Assert.True(n > 0);
                read += n;
            }
            return data;
        }

        [Fact]
        public void ClientSessionTakesTheSessionIdTheServerSends()
        {
            using (var client = new TATcpSession("127.0.0.1", _Port, 4096))
            {
                Assert.Equal(Transact.CommonEnums.enumConnectionState.CONNECTED, client.ConnectToServer());
                var server = Accepted();
                Assert.NotEqual(0, server.SessionID);
                // The client learns its id from a frame the server sends after accepting. The test
                // therefore polls up to 100 times at 20 ms, 2 seconds in all, before comparing.
                for (int i = 0; i < 100 && client.SessionID == 0; i++)
                    Thread.Sleep(20);
                Assert.Equal(server.SessionID, client.SessionID);

                Assert.True(client.SendBytes(7, new byte[] { 1, 2, 3 }) > 0);
                Assert.True(_Packets.TryTake(out var packet, 5000));
                Assert.Equal(new byte[] { 1, 2, 3 }, packet.Item2);
            }
        }

        [Fact]
        public void PacketsArrivingInPiecesAreReassembled()
        {
            _Raw = new TcpClient("127.0.0.1", _Port) { NoDelay = true };
            var stream = _Raw.GetStream();
            Accepted();
            // Consumes the session id frame that the server sends on accept.
            ReadFrame(stream, out byte type);

            var payload = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            var frames = TcpRawPacketWriter.CreatePacketFromBytes(9, payload).GetPacketBuffer()
                .Concat(TcpRawPacketWriter.CreatePacketFromBytes(10, new byte[] { 42 }).GetPacketBuffer()).ToArray();
            // Writes the two frames back to back in pieces: 1 byte, 2 bytes, 97 bytes, then all
            // but the last 2 bytes, then those 2. This splits the first header and sends the end
            // of the second frame on its own. NoDelay and the 20 ms pauses help the pieces arrive
            // separately.
            foreach (var cut in new[] { new[] { 0, 1 }, new[] { 1, 3 }, new[] { 3, 100 }, new[] { 100, frames.Length - 2 }, new[] { frames.Length - 2, frames.Length } })
            {
                stream.Write(frames, cut[0], cut[1] - cut[0]);
                Thread.Sleep(20);
            }

            Assert.True(_Packets.TryTake(out var first, 5000));
            Assert.Equal(9, first.Item1);
            Assert.Equal(payload, first.Item2);
            Assert.True(_Packets.TryTake(out var second, 5000));
            Assert.Equal(10, second.Item1);
            Assert.Equal(new byte[] { 42 }, second.Item2);
        }

        [Fact]
        public void ReservedPacketsAreAnsweredAndNotPassedOn()
        {
            _Raw = new TcpClient("127.0.0.1", _Port);
            var stream = _Raw.GetStream();
            var session = Accepted();
            var id = ReadFrame(stream, out byte type);
            Assert.Equal((int)ReservedPacketTypes.SessionID, type);
            Assert.Equal(session.SessionID, BitConverter.ToInt32(id, 0));

            // A keep-alive with an empty payload must be answered with a KeepAliveResponse. The
            // response holds seconds since 1970 as an Int32, which is checked to be within 5
            // seconds of now.
            var keepAlive = TcpRawPacketWriter.CreatePacketFromBytes((short)ReservedPacketTypes.KeepAlive, new byte[0]).GetPacketBuffer();
            stream.Write(keepAlive, 0, keepAlive.Length);
            var time = ReadFrame(stream, out type);
            Assert.Equal((int)ReservedPacketTypes.KeepAliveResponse, type);
            var now = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            Assert.InRange(BitConverter.ToInt32(time, 0), now - 5, now + 5);

            var data = TcpRawPacketWriter.CreatePacketFromBytes(3, new byte[] { 5 }).GetPacketBuffer();
            stream.Write(data, 0, data.Length);
            Assert.True(_Packets.TryTake(out var packet, 5000));
            Assert.Equal(3, packet.Item1);
            // Only the data packet reached the handler: the keep-alive was answered but not passed
            // on.
            Assert.Empty(_Packets);
        }

        [Fact]
        public void SendBytesSendsTheSliceItIsGiven()
        {
            using (var client = new TATcpSession("127.0.0.1", _Port, 4096))
            {
                client.ConnectToServer();
                Accepted();
                // Offset 10 and count 5 select bytes 10 to 14 of the 0 to 99 array.
                client.SendBytes(7, Enumerable.Range(0, 100).Select(i => (byte)i).ToArray(), 10, 5);
                Assert.True(_Packets.TryTake(out var packet, 5000));
                Assert.Equal(new byte[] { 10, 11, 12, 13, 14 }, packet.Item2);
            }
        }

        [Fact]
        public void KeepAliveTurnedOffSendsNoMorePings()
        {
            using (var client = new TATcpSession("127.0.0.1", _Port, 4096) { SendKeepAlivePackets = true })
            {
                client.ConnectToServer();
                var server = Accepted();
                // The keep-alive thread is then waiting out its 10 seconds before the first ping.
                Thread.Sleep(1000);
                client.SendKeepAlivePackets = false;
                // Waiting 10.5 seconds after the switch carries the test past the time of the
                // first ping, and the server must have counted no packets.
                Thread.Sleep(10500);
                Assert.Equal(0, server.PacketsReceived);
            }
        }

        [Fact]
        public void AConnectedHandlerThatThrowsEndsTheSessionWithItsError()
        {
            using (var client = new TATcpSession("127.0.0.1", _Port, 4096))
            {
                string reason = null;
                // The throwing connected handler must make ConnectToServer return DISCONNECTED and
                // pass the exception's message on as the disconnect reason.
                client.OnSessionConnectedEventHandler += s => throw new InvalidOperationException("handler failed");
                client.OnSessionDisconnectEventHandler += (s, args) => reason = args.Reason;
                Assert.Equal(enumConnectionState.DISCONNECTED, client.ConnectToServer());
                Assert.Contains("handler failed", reason);
            }
        }

        [Fact]
        public void TcpKeepAliveTurnsTheSocketsKeepAliveOnAndOff()
        {
            using (var client = new TATcpSession("127.0.0.1", _Port, 4096))
            {
                client.ConnectToServer();
                client.SetTCPKeepAlive(60000, 1000, true);
                // _Client.Client is the underlying Socket; its KeepAlive option reads back as a
                // nonzero int when on and 0 when off.
                Assert.NotEqual(0, (int)client._Client.Client.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive));
                client.SetTCPKeepAlive(60000, 1000, false);
                Assert.Equal(0, (int)client._Client.Client.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive));
            }
        }

        [Fact]
        public void ADropAfterAReconnectIsReconnectedToo()
        {
            using (var client = new TATcpSession("127.0.0.1", _Port, 4096) { Reconnect = true })
            {
                // Released once per reconnect event, so each drop waits for its own reconnect.
                var reconnected = new SemaphoreSlim(0);
                var received = new BlockingCollection<int>();
                client.OnSessionReConnectedEventHandler += s => reconnected.Release();
                client.OnNewPacketEventHandler += (s, p) => received.Add(BitConverter.ToInt32(p.PacketData, 0));
                client.ConnectToServer();
                for (int drop = 0; drop < 10; drop++)
                {
                    // Takes the server side of the current connection without putting it back. On
                    // the first pass this is the only accepted session, and on later passes it is
                    // the one Accepted returned in the previous pass.
                    Assert.True(_Sessions.TryTake(out var server, 5000));
                    server.BreakConnection();
                    Assert.True(reconnected.Wait(5000));
                    // One reader, of the new connection, gets every packet in order.
                    var current = Accepted();
                    for (int i = 0; i < 20; i++)
                        current.SendBytes(100, BitConverter.GetBytes(i));
                    for (int i = 0; i < 20; i++)
                    {
                        Assert.True(received.TryTake(out var n, 5000));
                        Assert.Equal(i, n);
                    }
                }
                // Closing a Reconnect session would reconnect it.
                client.Reconnect = false;
            }
        }
    }
}
