/*
 * Wraps one TCP session to a backfill server: callers send tick or one-minute-bar requests, and
 * the session's packet handler routes replies back to them. Each request gets a
 * BackFillResponseHolder in a shared collection, added before sending. A Start packet attaches the
 * server's ID to the holder, Data packets are decompressed and queued on it as fixed-size records,
 * and an End packet removes it and signals its event. Async requests hand each batch to a callback
 * as it arrives, while sync requests block until End and then deliver the whole queue. Every Send
 * method checks the session state first, so ConnectToBackFillServer has to succeed before any
 * request goes out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Transact.BackFillServer.Common;
using Transact.Collections;
using Transact.Communications;
using Transact.Communications.TCP;
using Transact.CommonEnums;
using Transact.Utilities;
using Transact.Utilities.Serialize;

namespace Transact.BackFillServer.Client
{
    public class TABackFillServerAPI
    {
        #region delegates
        public delegate void ServerConnected();
        public event ServerConnected OnServerConnected;

        public delegate void ServerDisConnected(string reason);
        public event ServerDisConnected OnServerDisConnected;

        public delegate void RequestStarted(int reqID, BackFillServerRequestTypes requestType, int numRecs, int chunkSize);
        public event RequestStarted OnRequestStarted;

        public delegate void RequestEnded(int reqID, BackFillServerRequestTypes requestType);
        public event RequestEnded OnRequestEnded;

        public delegate void TicksCallBack(int reqID, Queue<BackFillCommon.TransferTick> ticksCollection);
        public event TicksCallBack OnTicksCallBack;

        public delegate void MinBarCallBack(int reqID, Queue<BackFillCommon.TransferMinBar> barsCollection);
        public event MinBarCallBack OnMinBarCallBack;
        #endregion

        /// <summary>
        /// Pending requests, one holder each. The Send methods add to it, the packet handler looks
        /// holders up and removes them, and it is emptied on disconnect.
        /// </summary>
        BindingListView<BackFillResponseHolder> _ResponseHolderCollection;
        /// <summary>
        /// Set by the SessionConnected packet and awaited by ConnectToBackFillServer. As an
        /// AutoResetEvent, one successful wait consumes the signal.
        /// </summary>
        AutoResetEvent _ConnectedEvent;
        string _HostName;
        int _Port;
        TATcpSession _Session;

        public string HostName { get { return _HostName; } }
        public int Port { get { return _Port; } }

        public TABackFillServerAPI(string hostName, int port)
        {
            _HostName = hostName;
            _Port = port;
            _Session = new TATcpSession(_HostName, _Port,10248);
            // The disconnect handler builds a replacement session with these same arguments and
            // subscriptions, so any change here has to be repeated there.
            _Session.OnNewPacketEventHandler+=new TATcpSession.NewPacket(_Session_OnNewPacketEventHandler);
            _Session.OnSessionDisconnectEventHandler+=new TATcpSession.SessionDisconnect(_Session_OnSessionDisconnectEventHandler);
            _ResponseHolderCollection = new BindingListView<BackFillResponseHolder>();
            _ConnectedEvent = new AutoResetEvent(false);
        }
        private void _Session_OnSessionDisconnectEventHandler(TATcpSession sender, DisconnectArgs reason)
        {
            // The session is disposed here and a new one takes its place, so that a later
            // ConnectToBackFillServer can connect again. Sync requests still waiting are released
            // and return false.
            _Session.Dispose();
            _Session = new TATcpSession(_HostName, _Port,10248);
            _Session.OnNewPacketEventHandler+=new TATcpSession.NewPacket(_Session_OnNewPacketEventHandler);
            _Session.OnSessionDisconnectEventHandler+=new TATcpSession.SessionDisconnect(_Session_OnSessionDisconnectEventHandler);
            foreach (var holder in _ResponseHolderCollection) holder.RequestEvent.Set();
            _ResponseHolderCollection.Clear();
            if (OnServerDisConnected != null) OnServerDisConnected(reason.Reason);
        }
        void _Session_OnNewPacketEventHandler(TATcpSession sender, TcpRawPacket packet)
        {
            // The packet type arrives as a short code and is cast to the shared enum. Types not
            // listed here are ignored.
            switch ((BackFillServerPacketTypes)packet.PacketType)
            {
                case BackFillServerPacketTypes.SessionConnected:
                    _ConnectedEvent.Set();
                    if (OnServerConnected != null) OnServerConnected();
                    break;
                case BackFillServerPacketTypes.Start:
                    // A Start packet echoes the original RequestPacket, now carrying the
                    // server-assigned serverID. It also carries the record count and chunk size
                    // that are passed to OnRequestStarted.
                    var startReqPacket = (BackFillCommon.StartResponsePacket)Serializers.RawDeserialize(packet.PacketData, typeof(BackFillCommon.StartResponsePacket));
                    // The match is by the caller's reqID. The first holder with that value takes
                    // the serverID, which later Data and End packets use for lookup. If no holder
                    // matches, one is built from the echoed packet so that its data can still be
                    // routed.
                    if (_ResponseHolderCollection.Exists("UserDefined", startReqPacket.reqPacket.userDefID))
                    {
                        _ResponseHolderCollection.GetFirstItem("UserDefined", startReqPacket.reqPacket.userDefID).ServerID = startReqPacket.reqPacket.serverID;
                        
                    }
                    else _ResponseHolderCollection.Add(new BackFillResponseHolder(startReqPacket.reqPacket));
                    // OnRequestStarted reports the caller's reqID, not the serverID.
                    if (OnRequestStarted != null)
                        OnRequestStarted(startReqPacket.reqPacket.userDefID, (BackFillServerRequestTypes)startReqPacket.reqPacket.reqType,startReqPacket.numRecords,startReqPacket.recsInChunks);
                    break;
                case BackFillServerPacketTypes.End:
                    var endReqPacket=(BackFillCommon.EndResponsePacket)Serializers.RawDeserialize(packet.PacketData,typeof(BackFillCommon.EndResponsePacket));
                    if(OnRequestEnded!=null)
                    {
                        OnRequestEnded(endReqPacket.reqPacket.userDefID,(BackFillServerRequestTypes)endReqPacket.reqPacket.reqType);
                    }
                    // The holder is looked up by ServerID, leaves the collection and is signalled.
                    // The sync Send methods block on this RequestEvent. OnRequestEnded fires before
                    // the signal, so a sync caller resumes only after that handler returns.
                    if(_ResponseHolderCollection.Exists("ServerID",endReqPacket.reqPacket.serverID))
                    {
                        var endedHolder = _ResponseHolderCollection.GetFirstItem("ServerID",endReqPacket.reqPacket.serverID);
                        _ResponseHolderCollection.Remove(endedHolder);
                        endedHolder.RequestEvent.Set();
                    }
                    break;
                case BackFillServerPacketTypes.Data:
                    ProcessData(packet);
                    break;
            }
        }
        void ProcessData(TcpRawPacket packet)
        {
            byte[] reqPacket,rawData;
            long rawSize;
            int reqSize = Marshal.SizeOf(typeof(BackFillCommon.RequestPacket));
            // A malformed packet returns here or at the checks below without sending NextBatch.
            if (packet.PacketData == null || packet.PacketSize < 8 || packet.PacketData.Length < packet.PacketSize)
                return;
            // The layout is an 8-byte uncompressed length followed by the compressed body. Once
            // uncompressed, the body is a RequestPacket followed by the records.
            rawSize = BitConverter.ToInt64(packet.PacketData, 0);
            // The length must cover at least the RequestPacket and fit in an int, because it sizes
            // the arrays below and is cast to int.
            if (rawSize < reqSize || rawSize > int.MaxValue)
                return;
            int datasize = packet.PacketSize - 8;
            rawData=new byte[datasize];
            reqPacket= new byte[reqSize];
            Buffer.BlockCopy(packet.PacketData, 8, rawData, 0, datasize);
            var toclientdata = Utilities.Compression.TACompression.UnCompressData(rawData, (int)rawSize);
            if (toclientdata == null || toclientdata.Length < rawSize)
                return;
            // Example: with a 40-byte RequestPacket and rawSize 1000, the first 40 bytes fill
            // reqPacket and the other 960 become clientData.
            var clientData = new byte[rawSize - reqSize];
            Buffer.BlockCopy(toclientdata, 0, reqPacket, 0, reqSize);
            Buffer.BlockCopy(toclientdata, reqSize, clientData, 0, (int)rawSize - reqSize);
            var clientRequestPacket=(BackFillCommon.RequestPacket)Serializers.RawDeserialize(reqPacket,typeof(BackFillCommon.RequestPacket));
            if (_ResponseHolderCollection.Exists("ServerID", clientRequestPacket.serverID))
            {
                // A reqType of 0 goes to ProcessTicks and any other value to Process1MinBars.
                if (clientRequestPacket.reqType == 0)
                    ProcessTicks(_ResponseHolderCollection.GetFirstItem("ServerID", clientRequestPacket.serverID), clientData);
                else Process1MinBars(_ResponseHolderCollection.GetFirstItem("ServerID", clientRequestPacket.serverID), clientData);
            }

            // NextBatch echoes the RequestPacket bytes back to the server. It is sent even when no
            // holder matched the serverID.
            _Session.SendBytes((short)BackFillServerPacketTypes.NextBatch, reqPacket);
        }

        /// <summary>
        /// Splits data into TransferMinBar records, each of the struct's marshalled size, and
        /// queues them on the holder. For async holders the queue goes to OnMinBarCallBack and is
        /// cleared after the handler returns, so a handler that keeps the reference finds it empty.
        /// Sync holders keep accumulating until End, and the sync Send method then delivers the
        /// whole queue.
        /// </summary>
        private void Process1MinBars(BackFillResponseHolder reqPacket, byte[] data)
        {
            using(var memStream=new MemoryStream(data))
            using (var reader = new BinaryReader(memStream))
            {
                int size = Marshal.SizeOf(typeof(BackFillCommon.TransferMinBar));
                while (memStream.Position < memStream.Length)
                {
                    var tickByte = reader.ReadBytes(size);
                    var tick = (BackFillCommon.TransferMinBar)Serializers.RawDeserialize(tickByte, typeof(BackFillCommon.TransferMinBar));
                    reqPacket.BarsCollection.Enqueue(tick);
                }
                switch(reqPacket.ResultType)
                {
                    case ResultTypes.ASync:
                        if (OnMinBarCallBack != null) OnMinBarCallBack(reqPacket.UserDefined, reqPacket.BarsCollection);
                        reqPacket.BarsCollection.Clear();
                        break;

                }

            }
        }
        
        /// <summary>
        /// Works the same way as Process1MinBars, but for TransferTick records and OnTicksCallBack.
        /// </summary>
        void ProcessTicks(BackFillResponseHolder reqPacket, byte[] data)
        {
            using (var memStream = new MemoryStream(data))
            using (var reader = new BinaryReader(memStream))
            {
                int size = Marshal.SizeOf(typeof(BackFillCommon.TransferTick));
                while (memStream.Position < memStream.Length)
                {
                    var tickByte = reader.ReadBytes(size);
                    var tick = (BackFillCommon.TransferTick)Serializers.RawDeserialize(tickByte, typeof(BackFillCommon.TransferTick));
                    reqPacket.TicksCollection.Enqueue(tick);
                }
                switch (reqPacket.ResultType)
                {
                    case ResultTypes.ASync:
                        if (OnTicksCallBack != null) OnTicksCallBack(reqPacket.UserDefined, reqPacket.TicksCollection);
                        reqPacket.TicksCollection.Clear();
                        break;

                }

            }
        }


        /// <summary>
        /// Requests one-minute bars with ticksInBars 0 and async delivery. It returns true once
        /// SendBytes reports a positive count, not when data arrives.
        /// </summary>
        public bool SendAsyncRequest(int contractID,long start,long end,int reqID)
        {
            if (_Session.SessionStatus == enumConnectionState.CONNECTED)
            {
                var reqPacket = new BackFillCommon.RequestPacket();
                reqPacket.contractID = contractID;
                reqPacket.end = end;
                reqPacket.reqType =(int) BackFillServerRequestTypes.OneMinBar;
                reqPacket.start = start;
                reqPacket.userDefID = reqID;
                reqPacket.resultType =(int) ResultTypes.ASync;
                reqPacket.ticksInBars = 0;
                var responseHolder = new BackFillResponseHolder(reqPacket);
                // The holder is registered before sending, so that the StartedMessage can find it
                // by reqID. If the send fails, the holder is removed again.
                _ResponseHolderCollection.Add(responseHolder);
                var reqPacketBytes = Serializers.RawSerialize(reqPacket);
                 
                if (_Session.SendBytes((short)BackFillServerPacketTypes.Request, reqPacketBytes) > 0)
                    return true;
                _ResponseHolderCollection.Remove(responseHolder);

            }
            return false;
        }

        /// <summary>
        /// The extra ticksInBar argument selects this overload. It sends a Tick request carrying
        /// ticksInBar, and results arrive through OnTicksCallBack.
        /// </summary>
        public bool SendAsyncRequest(int contractID, long start, long end,int ticksInBar, int reqID)
        {
            if (_Session.SessionStatus == enumConnectionState.CONNECTED)
            {
                var reqPacket = new BackFillCommon.RequestPacket();
                reqPacket.contractID = contractID;
                reqPacket.end = end;
                reqPacket.reqType = (int)BackFillServerRequestTypes.Tick;
                reqPacket.start = start;
                reqPacket.userDefID = reqID;
                reqPacket.resultType = (int)ResultTypes.ASync;
                reqPacket.ticksInBars = ticksInBar;
                var responseHolder = new BackFillResponseHolder(reqPacket);
                _ResponseHolderCollection.Add(responseHolder);
                var reqPacketBytes = Serializers.RawSerialize(reqPacket);

                if (_Session.SendBytes((short)BackFillServerPacketTypes.Request, reqPacketBytes) > 0)
                    return true;
                _ResponseHolderCollection.Remove(responseHolder);
            }
            return false;
        }


        /// <summary>
        /// This blocks the calling thread until EndMessage arrives, with no timeout. If the server
        /// never ends the request, the call does not return; if the link drops, it returns false.
        /// It must not be called from the thread that raises session packet events, because that
        /// thread is the one that sets RequestEvent.
        /// </summary>
        public bool SendSyncRequest(int contractID, long start, long end, int reqID)
        {
            if (_Session.SessionStatus == enumConnectionState.CONNECTED)
            {
                var reqPacket = new BackFillCommon.RequestPacket();
                reqPacket.contractID = contractID;
                reqPacket.end = end;
                reqPacket.reqType = (int)BackFillServerRequestTypes.OneMinBar;
                reqPacket.start = start;
                reqPacket.userDefID = reqID;
                reqPacket.resultType = (int)ResultTypes.Sync;
                reqPacket.ticksInBars = 0;
                var responseHolder = new BackFillResponseHolder(reqPacket);
                _ResponseHolderCollection.Add(responseHolder);
                var reqPacketBytes = Serializers.RawSerialize(reqPacket);

                if (_Session.SendBytes((short)BackFillServerPacketTypes.Request, reqPacketBytes) <= 0)
                {
                    _ResponseHolderCollection.Remove(responseHolder);
                    return false;
                }

                // The End handler removes the holder from the collection before setting this
                // event, so no cleanup is needed here after the wait.
                responseHolder.RequestEvent.WaitOne();
                // A disconnect also sets the event, and this check separates that case from a
                // normal End.
                if (!IsConnected) return false;
                // The callback runs on the caller's thread with every bar queued during the
                // request. The queue is not cleared afterwards.
                if (OnMinBarCallBack != null) { 
                    OnMinBarCallBack(reqID, responseHolder.BarsCollection); 
                }
                return true;

            }
            return false;
        }

        /// <summary>
        /// Tick counterpart of the bar SendSyncRequest, selected by the extra ticksinBar argument.
        /// It blocks the same way and has the same threading limits.
        /// </summary>
        public bool SendSyncRequest(int contractID, long start, long end, int ticksinBar, int reqID)
        {
            if (_Session.SessionStatus == enumConnectionState.CONNECTED)
            {
                var reqPacket = new BackFillCommon.RequestPacket();
                reqPacket.contractID = contractID;
                reqPacket.end = end;
                reqPacket.reqType = (int)BackFillServerRequestTypes.Tick;
                reqPacket.start = start;
                reqPacket.userDefID = reqID;
                reqPacket.resultType = (int)ResultTypes.Sync;
                reqPacket.ticksInBars = ticksinBar;
                var responseHolder = new BackFillResponseHolder(reqPacket);
                _ResponseHolderCollection.Add(responseHolder);
                var reqPacketBytes = Serializers.RawSerialize(reqPacket);

                if (_Session.SendBytes((short)BackFillServerPacketTypes.Request, reqPacketBytes) <= 0)
                {
                    _ResponseHolderCollection.Remove(responseHolder);
                    return false;
                }

                responseHolder.RequestEvent.WaitOne();
                if (!IsConnected) return false;
                if (OnTicksCallBack != null)
                {
                    OnTicksCallBack(reqID, responseHolder.TicksCollection);
                }
                return true;

            }
            return false;
        }


        /// <summary>
        /// Generic async form: the caller picks the request type, but ticksInBars is always 0 here.
        /// </summary>
        public bool SendAsyncRequest(BackFillServerRequestTypes requestType, int contractID, long start, long end, int reqID)
        {
            if (_Session.SessionStatus == enumConnectionState.CONNECTED)
            {
                var reqPacket = new BackFillCommon.RequestPacket();
                reqPacket.contractID = contractID;
                reqPacket.end = end;
                reqPacket.reqType = (int)requestType;
                reqPacket.start = start;
                reqPacket.userDefID = reqID;
                reqPacket.resultType = (int)ResultTypes.ASync;
                reqPacket.ticksInBars = 0;
                var responseHolder = new BackFillResponseHolder(reqPacket);
                _ResponseHolderCollection.Add(responseHolder);
                var reqPacketBytes = Serializers.RawSerialize(reqPacket);

                if (_Session.SendBytes((short)BackFillServerPacketTypes.Request, reqPacketBytes) > 0)
                    return true;
                _ResponseHolderCollection.Remove(responseHolder);

            }
            return false;
        }


        /// <summary>
        /// Generic sync form with ticksInBars fixed at 0. It blocks like the other sync overloads
        /// and must not run on the packet-event thread.
        /// </summary>
        public bool SendSyncRequest(BackFillServerRequestTypes requestType,int contractID, long start, long end,  int reqID)
        {
            if (_Session.SessionStatus == enumConnectionState.CONNECTED)
            {
                var reqPacket = new BackFillCommon.RequestPacket();
                reqPacket.contractID = contractID;
                reqPacket.end = end;
                reqPacket.reqType = (int)requestType ;
                reqPacket.start = start;
                reqPacket.userDefID = reqID;
                reqPacket.resultType = (int)ResultTypes.Sync;
                reqPacket.ticksInBars = 0;
                var responseHolder = new BackFillResponseHolder(reqPacket);
                _ResponseHolderCollection.Add(responseHolder);
                var reqPacketBytes = Serializers.RawSerialize(reqPacket);

                if (_Session.SendBytes((short)BackFillServerPacketTypes.Request, reqPacketBytes) <= 0)
                {
                    _ResponseHolderCollection.Remove(responseHolder);
                    return false;
                }

                responseHolder.RequestEvent.WaitOne();
                if (!IsConnected) return false;
                // Tick requests go to OnTicksCallBack, and every other type goes to
                // OnMinBarCallBack.
                if (requestType == BackFillServerRequestTypes.Tick)
                {
                    if (OnTicksCallBack != null)
                    {
                        OnTicksCallBack(reqID, responseHolder.TicksCollection);
                    }
                }
                else
                { 
                    if(OnMinBarCallBack!=null)
                    {
                        OnMinBarCallBack(reqID,responseHolder.BarsCollection);
                    }
                }
                
                return true;

            }
            return false;
        }

        /// <summary>
        /// Succeeds only when ConnectToServer reports CONNECTED and the server's SessionConnected
        /// packet then arrives within 10000 ms. On either failure the session is closed and false
        /// is returned.
        /// </summary>
        public bool ConnectToBackFillServer()
        {
            if(_Session.ConnectToServer()==enumConnectionState.CONNECTED)
            {
                // Because the event auto-resets, a SessionConnected that arrived before this wait
                // still satisfies it, and the wait consumes that signal.
                if (_ConnectedEvent.WaitOne(10000)) return true;
                else{  _Session.CloseConnectToServer();return false;}
            }
            else 
            
            {
                _Session.CloseConnectToServer();
                return false;
            }
        }

        /// <summary>
        /// Reads the current _Session, which the disconnect handler replaces.
        /// </summary>
        public bool IsConnected { get {return _Session.SessionStatus ==enumConnectionState.CONNECTED?true:false; } }


    }
}
