/*
 * Wraps a TCP socket as a packet session, either by connecting out to a host name and port or by
 * adopting a client that a server has already accepted. A reader thread feeds received bytes into
 * a TcpRawPacketReader and dispatches each complete packet. Sends go through PushPacket under a
 * lock. Reserved packet types are handled inside the class: a session-id packet sets the ID,
 * heartbeat requests get a reply, and heartbeat replies release the keep-alive thread, which pings
 * every 10 seconds and breaks the connection if no reply comes within 1.5 seconds. Every failure
 * goes through FireDisconnectEvent, which closes and replaces the socket and then either raises
 * the disconnect event or starts a reconnect thread. _SessionStatus is shared by the caller,
 * reader, keep-alive and reconnect threads, and it gates sending, reading and disconnect handling.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using Transact.CommonEnums;
using Transact.Utilities.DateandTime;

namespace Transact.Communications.TCP
{
    /// <summary>
    /// Instances are touched by up to four threads at once: the caller, the reader, the keep-alive
    /// loop and a reconnect loop. Only socket sends are serialized; the counters and the status
    /// field are read and written without a lock elsewhere.
    /// </summary>
    public class TATcpSession : IDisposable
	{
        # region Private Members

		/// <summary>
		/// The current socket wrapper. InternalCloseConnectionToServer replaces it with a fresh
		/// TcpClient on every disconnect, so a reference taken before a disconnect points at a
		/// closed client afterwards.
		/// </summary>
		internal TcpClient _Client = null;
		/// <summary>
		/// Created once per InitVengTCP call and started by SetKeepAlivePackets only while still
		/// Unstarted; a Thread object cannot be started a second time.
		/// </summary>
		internal Thread _sendKeepAliveThread;
		/// <summary>
		/// A new reader thread is created on every ConnectToServer call and in the server-side
		/// constructor; the static proc receives the session as its argument.
		/// </summary>
		internal Thread _socketReaderThread;
        /// <summary>
        /// Set only by the server-side constructor, so it stays empty for outgoing client sessions.
        /// </summary>
        private string _RemoteIP = "";
	
		// Transmit event lock object
		private object _SendLocker;

        /// <summary>
        /// Stop signal for the keep-alive loop. It is created inside SendKeepAliveThreadProc, so it
        /// is null until that thread has begun running.
        /// </summary>
        private AutoResetEvent _KeepAliveThreadEvent = null;
        /// <summary>
        /// Set by the reader thread when a KeepAliveResponse packet arrives; the keep-alive thread
        /// waits on it after each ping.
        /// </summary>
        private AutoResetEvent _KeepAliveResponseEvent = null;

        /// <summary>
        /// Makes Dispose(bool) do its work only once, whether it is reached from Dispose() or from
        /// the finalizer.
        /// </summary>
        private bool _disposed = false;

		private string _ServerAddress;
		private int _ServerPort;

		/// <summary>
		/// One value sizes the socket's receive buffer, its send buffer and the packet reader's
		/// buffer.
		/// </summary>
		private int _ReceiveBufferSize;
		/// <summary>
		/// Set by the server-side constructor or by an incoming SessionID packet; ResetCounters
		/// sets it back to zero.
		/// </summary>
		protected internal int _SessionID;
		/// <summary>
		/// Only stored and returned by ReadTimeOut; the socket is never given this value.
		/// </summary>
		private int _ReadTimeOut;

        /// <summary>
        /// Incremented for every Send call in PushPacket, even when the socket reports an error
        /// code.
        /// </summary>
        private int _PacketsSent;
        /// <summary>
        /// Incremented only when PushPacket or SendPacket catches an exception.
        /// </summary>
        private int _PacketsSentFailed;
        /// <summary>
        /// Counts every complete packet, the reserved heartbeat and session-id types included.
        /// </summary>
        private int _PacketsReceived;

        /// <summary>
        /// Accumulates the byte count returned by Socket.Send, header bytes included.
        /// </summary>
        private long _BytesSent;
        private long _BytesReceived;
		
		/// <summary>
		/// Drives all threads. Disconnected ends the reader loop, Open allows sending and packet
		/// processing, and Connecting and ReConnecting keep ConnectToServer from overlapping
		/// attempts or resetting counters during a reconnect.
		/// </summary>
		private enumConnectionState _SessionStatus;

        /// <summary>
        /// Stamped on each send and on each non-reserved received packet; it is the end point of
        /// every throughput calculation.
        /// </summary>
        private DateTime _LastActivity;
        /// <summary>
        /// Only ever reset to Success by ResetCounters; nothing in the class stores a socket error
        /// into it.
        /// </summary>
        private SocketError _LastSocketErrorCode;
        /// <summary>
        /// Set at a fresh connect or at server-side construction, but not on reconnect, so
        /// throughput spans reconnects.
        /// </summary>
        private DateTime _ConnectionStarted;
        /// <summary>
        /// Stamped each time InternalCloseConnectionToServer runs, including between reconnect
        /// attempts.
        /// </summary>
        private DateTime _ConnectionStopped;

		/// <summary>
		/// The caller's heartbeat setting. CloseConnectToServer restores it after stopping the
		/// heartbeat thread, so the property keeps reporting what the caller asked for.
		/// </summary>
		private bool _sendKeepAlivePackets;
		/// <summary>
		/// When true, a disconnect starts ReconnectThreadProc instead of raising
		/// OnSessionDisconnectEventHandler straight away.
		/// </summary>
		private bool _Reconnect;
		/// <summary>
		/// True while ReconnectThreadProc is retrying; FireDisconnectEvent checks it so that
		/// failures reported during retries do not spawn another reconnect thread.
		/// </summary>
		private bool _isReconnecting = false;

        #endregion

        #region Public Delegates
		/// <summary>
		/// Event Called when New TCP Packet has be recieved
		/// </summary>
		/// <param name="sender">Tcp Caller</param>
		/// <param name="packet">Raw Packet recieved.</param>
		public delegate void NewPacket(TATcpSession sender, TcpRawPacket packet);
		/// <summary>
		/// Event Called when New TCP Packet caused an exception.
		/// </summary>
		/// <param name="sender">TCP Caller</param>
		/// <param name="exception">C# Error Generated</param>
		/// <param name="packet">Raw Packet Associated with error.</param>
		public delegate void NewPacketException(TATcpSession sender, Exception exception, TcpRawPacket packet);
        /// <summary>
        /// Server Event:  New Client Has Connected to the Server.
        /// </summary>
        /// <param name="sender">TcpClient instance</param>
        public delegate void ServerClientConnected(TcpClient sender);
		/// <summary>
		/// Event Called when socket has connected to the server.
		/// </summary>
		/// <param name="sender">Tcp Caller</param>
		public delegate void SessionConnected(TATcpSession sender);

        /// <summary>
        /// Event Called when socket has disconnected from the server.
        /// </summary>
        /// <param name="sender">Tcp Caller</param>
        /// <param name="reason">Error Code for Disconnect</param>
        public delegate void SessionDisconnect(TATcpSession sender, DisconnectArgs reason);
		/// <summary>
		/// Event Called when socket is re -connected from the server.
		/// </summary>
		/// <param name="sender">Tcp Caller</param>
        public delegate void SessionReConnected(TATcpSession sender);
        #endregion

        #region Public Events
		/// <summary>
		/// Raised on the reader thread for every packet whose type is not reserved. An exception
		/// thrown by a handler is caught and passed to OnNewPacketException, and reading continues.
		/// </summary>
		public event NewPacket OnNewPacketEventHandler;
		/// <summary>
		/// Raised on the thread that ran ConnectToServer, which is the reconnect thread during a
		/// reconnect, once the status has become Open.
		/// </summary>
		public event SessionConnected OnSessionConnectedEventHandler;
		/// <summary>
		/// Raised from the reconnect thread after an attempt opens the socket again.
		/// </summary>
		public event SessionReConnected OnSessionReConnectedEventHandler;
        /// <summary>
        /// Raised only from the server-side constructor, before that constructor returns.
        /// </summary>
        public event ServerClientConnected OnServerClientConnectedEventHandler;
        /// <summary>
        /// Raised once the disconnect is final: immediately when Reconnect is false, otherwise only
        /// after all 20 reconnect attempts fail.
        /// </summary>
        public event SessionDisconnect OnSessionDisconnectEventHandler;
		/// <summary>
		/// Receives the exception thrown by an OnNewPacketEventHandler subscriber, together with
		/// the packet that was being handled.
		/// </summary>
		public event NewPacketException OnNewPacketException;
        #endregion
            
        #region Public constructors
        /// <summary>
        /// Client-side constructor. It only records the target and starts Disconnected; nothing
        /// connects until ConnectToServer is called.
        /// </summary>
        public TATcpSession(string serverAddress, int serverPort, int receiveBufferSize)
		{
			_ServerAddress = serverAddress;
			_ServerPort = serverPort;
            
            _ReceiveBufferSize = receiveBufferSize;

            _SessionStatus = enumConnectionState.DISCONNECTED;
            
			_Client = new TcpClient();

			InitVengTCP();
		}

		/// <summary>
		/// Client session with no target. ServerAddress and ServerPort must be set before
		/// ConnectToServer, which resolves ServerAddress on every attempt.
		/// </summary>
		public TATcpSession( int receiveBufferSize)
		{
            _ReceiveBufferSize = receiveBufferSize;

			_Client = new TcpClient();

			_SessionStatus = enumConnectionState.DISCONNECTED;

			InitVengTCP();
		}

		/// <summary>
		/// Server-side constructor for a client that is already connected. The session starts Open
		/// and reading begins immediately, with no ConnectToServer call.
		/// </summary>
		protected internal TATcpSession(TcpClient client, int receiveBufferSize, int sessionID)
		{
            _ReceiveBufferSize = receiveBufferSize;
            _SessionID = sessionID;
            _Client = client;
            // Records the remote address text of the accepted peer, taken from the socket's remote
            // end point.
            _RemoteIP = IPAddress.Parse(((IPEndPoint)(_Client.Client.RemoteEndPoint)).Address.ToString()).ToString();

            _ConnectionStarted = DateTime.Now;
            // Open must be set before the reader thread starts, because that loop ends at once
            // when it sees Disconnected and only processes data while the status is Open.
            _SessionStatus = enumConnectionState.CONNECTED;

			InitVengTCP();

			_socketReaderThread = new Thread(SocketReaderThreadProc);
			_socketReaderThread.Start(this);

            // An exception thrown by a handler here is turned into a ConnectError disconnect,
            // which closes the socket that was just accepted.
            try
            {
                // Fire Event That new Client Has been Connected
                if (null != OnServerClientConnectedEventHandler)
                    OnServerClientConnectedEventHandler(client);
            }
            catch (Exception exp)
            {
                DisconnectArgs args = new DisconnectArgs(exp, exp.Message, TcpErrorCodes.ConnectError);
                FireDisconnectEvent(args);
            }
		}

		/// <summary>
		/// Setup shared by all constructors: it applies the buffer sizes, creates the unstarted
		/// keep-alive thread and the send lock, and turns off lingering.
		/// </summary>
		private void InitVengTCP()
		{

			_Client.ReceiveBufferSize = _ReceiveBufferSize;
			_Client.SendBufferSize = _ReceiveBufferSize;
			//	Init the thread to the thread method
			_sendKeepAliveThread = new Thread(SendKeepAliveThreadProc);
			// Start off our lock object
			_SendLocker = new object();

			// Lingering is disabled, so closing the socket returns at once instead of waiting for
			// unsent data to drain.
			LingerOption l = new LingerOption(false, 0);
			_Client.LingerState = l;
		}

		#endregion Public constructors

        #region Public Properties
        /// <summary>
        /// ConnectToServer reads this value on each attempt, so a change takes effect at the next
        /// connect or reconnect.
        /// </summary>
        public string ServerAddress
        {
            get { return _ServerAddress; }
            set { _ServerAddress = value; }
        }

        public int ServerPort
        {
            get { return _ServerPort; }
            set { _ServerPort = value; }
        }

        /// <summary>
        /// Falls back to 2048 when unset. For example, setting 0 or -5 stores 2048 and applies it
        /// to both socket buffers; a reader thread that is already running keeps the reader buffer
        /// it was created with.
        /// </summary>
        public int ReceiveBufferSize
        {
            get {
                return (_ReceiveBufferSize != 0) ? _ReceiveBufferSize : 2048;
            }
            set
            {
                if (value > 0)
                    _ReceiveBufferSize = value;
                else
                    _ReceiveBufferSize = 2048;

                _Client.ReceiveBufferSize = ReceiveBufferSize;
                _Client.SendBufferSize = ReceiveBufferSize;
            }
        }

        /// <summary>
        /// Set either by the server-side constructor or by an incoming SessionID packet.
        /// </summary>
        public int SessionID
        {
            get { return _SessionID; }
        }

        public int ReadTimeOut
        {
            get { return _ReadTimeOut; }
            set { _ReadTimeOut = value; }
        }

        /// <summary>
        /// returns true if connected to the server.
        /// </summary>
        public bool Connected
        {
            // Reflects the current TcpClient. After a disconnect that is the fresh, unconnected
            // replacement, so this reads false.
            get { return _Client.Connected; }
        }

        /// <summary>
        /// Returns Number of Packets sent.
        /// </summary>
        public int PacketsSent
        {
            get { return _PacketsSent; }
        }

        /// <summary>
        ///  Returns Number of packets that failed.
        /// </summary>
        public int PacketsSentFailed
        {
            get { return _PacketsSentFailed; }
        }

        /// <summary>
        /// Returns Packet received count
        /// </summary>
        public int PacketsReceived
        {
            get { return _PacketsReceived; }
        }

        /// <summary>
        /// Number of Bytes Sent over the entire lifespan
        /// </summary>
        public long BytesSent
        {
            get { return _BytesSent; }
        }

        /// <summary>
        /// ip end point address and port
        /// </summary>
        public IPEndPoint RemoteEndPoint
        {
            // Read from the current TcpClient, which is a fresh unconnected client after any
            // disconnect.
            get { return (IPEndPoint)_Client.Client.RemoteEndPoint; }
        }
        
        /// <summary>
        /// Number of bytes recieved over the entire lifespan. 
        /// </summary>
        public long BytesReceived
        {
            get { return _BytesReceived; }
        }

        /// <summary>
        /// Session Status
        /// </summary>
        public enumConnectionState SessionStatus
        {
            get { return _SessionStatus; }
        }

        /// <summary>
        /// Last Time that Data was Sent or Received
        /// </summary>
        public DateTime LastActivity
        {
            get { return _LastActivity; }
        }

        /// <summary>
        /// Last SocketError Code
        /// </summary>
        public SocketError LastSocketErrorCode
        {
            get { return _LastSocketErrorCode; }
        }

        /// <summary>
        /// start data and time of the session.
        /// </summary>
        public DateTime ConnectionStarted
        {
            get { return _ConnectionStarted; }
        }

        /// <summary>
        /// Stop datax
        /// </summary>
        public DateTime ConnectionStopped
        {
            get { return _ConnectionStopped; }
        }

        /// <summary>
        /// Returns the Connection Started time in ticks.
        /// </summary>
        public long ConnectionStartedinTicks
        {
            get { return _ConnectionStarted.Ticks; }
        }

        /// <summary>
        /// Connection Stopped time in ticks.
        /// </summary>
        public long ConectionStoppedinTicks
        {
            get { return _ConnectionStopped.Ticks; }
        }

        /// <summary>
        /// Setting to true will send Heart Beat when the connections been idle.
        /// </summary>
        public bool SendKeepAlivePackets
        {
            // The setter acts only when the value changes. Setting true before connecting just
            // records the flag, and ConnectToServer starts the heartbeat thread once the socket
            // opens.
            get { return _sendKeepAlivePackets; }
            set 
            {
                if (_sendKeepAlivePackets != value)
                {
                    SetKeepAlivePackets(value);
                }
            }
        }

        /// <summary>
        /// last IP Address Recieved by the Object
        /// </summary>
        public string RemoteIP
        {
            get { return _RemoteIP; }
        }
		
		/// <summary>
		/// Read by FireDisconnectEvent at the moment of each disconnect, so changing it while
		/// connected decides how the next drop is handled.
		/// </summary>
		public bool Reconnect
		{
			get { return _Reconnect; }
			set { _Reconnect = value; }
		}

		/// <summary>
		/// Average Send Rate
		/// </summary>
		public double SendThroughPut
		{
			// Sent packets per second between the connection start and the last activity. For
			// example, 50 packets with last activity 25 seconds after the start gives 2.0.
			get
			{
				TimeSpan elapsedTime = this._LastActivity.Subtract(this._ConnectionStarted);
				return (double)(this._PacketsSent / elapsedTime.TotalSeconds);
			}
		}

		/// <summary>
		/// Average Receive rate.
		/// </summary>
		public double ReceiveThroughPut
		{
			// Returns 0 before any packet has been received; otherwise counts received packets,
			// heartbeats included, over the same span as SendThroughPut.
			get 
			{
                if (_PacketsReceived == 0)
                    return 0;


				TimeSpan elapsedTime = this._LastActivity.Subtract(this._ConnectionStarted);
				return (double)(this._PacketsReceived / elapsedTime.TotalSeconds); 
			}
		}

		/// <summary>
		/// Overall Send and Recieve through put.
		/// </summary>
		public double ThroughPut
		{
			// Combined packet rate. For example, 30 received plus 20 sent over 10 elapsed seconds
			// gives 5.0 per second; with no traffic at all it returns 0.
			get 
			{
				if ( _PacketsReceived + _PacketsSent == 0)
					return 0;

				TimeSpan elapsedTime = this._LastActivity.Subtract(this._ConnectionStarted);
				return (double)( (_PacketsReceived + _PacketsSent) / elapsedTime.TotalSeconds );
			}
		}

		/// <summary>
		/// Tells us if the connection is in the process of being reconnected.
		/// </summary>
		public bool IsReconnecting
		{
			// Set by ReconnectThreadProc while it retries; FireDisconnectEvent reads it to avoid
			// starting a second reconnect thread.
			get {return _isReconnecting;}
			set {_isReconnecting = value;}
		}

        #endregion Public Properties

        #region Private Methods
		/// <summary>
		/// Records the flag and then drives the keep-alive thread. Turning it off while the
		/// thread is alive, running or waiting, sets both events. Turning it on starts the
		/// thread only if it has never run.
		/// </summary>
		internal void SetKeepAlivePackets(bool value)
		{
			_sendKeepAlivePackets = value;

            // Break out of the thread here
            if (!_sendKeepAlivePackets && _sendKeepAliveThread.IsAlive)
            {
                // signal for thread to end.
                _KeepAliveThreadEvent.Set();
                // Setting the response event too releases a 1.5-second reply wait that may be
                // pending, so the loop reaches its stop check sooner.
                _KeepAliveResponseEvent.Set();
            }
            else if (_sendKeepAlivePackets && (_sendKeepAliveThread.ThreadState == System.Threading.ThreadState.Unstarted))
            {
                _sendKeepAliveThread.Start();
            }
		}

		/// <summary>
		/// Sends one framed packet in a single Send call under _SendLocker and updates the counters
		/// inside the same lock. A non-success socket code, or any exception, is reported as a
		/// SocketSendException disconnect. It returns the bytes that Send reported, or 0 if an
		/// exception occurred.
		/// </summary>
		private int PushPacket(TcpRawPacket packet)
		{
            int sent = 0;
            try
            {
                SocketError socketErrorCode;


                // The wire size is the payload plus the fixed header; a 100-byte payload sends 100
                // plus TcpRawPacket.HeaderSize bytes from the packet buffer.
                int totalSize = packet.PacketSize + TcpRawPacket.HeaderSize;

                // The lock keeps packets from the caller, the keep-alive thread and the reader's
                // heartbeat replies from interleaving their bytes on the socket.
                lock (_SendLocker)
                {
                    sent = _Client.Client.Send(packet.GetPacketBuffer(), 0, totalSize, SocketFlags.None, out socketErrorCode);

                    _PacketsSent++;
                    _BytesSent += sent;

                    _LastActivity = DateTime.Now;
                }

                // IsConnected and IOPending are accepted alongside Success; any other code ends
                // the session.
                if (!(socketErrorCode == SocketError.IsConnected
                    || socketErrorCode == SocketError.IOPending
                    || socketErrorCode == SocketError.Success))
                {
                    DisconnectArgs args = new DisconnectArgs("Socket Send Error: " + socketErrorCode.ToString(), TcpErrorCodes.SocketSendException);
                    FireDisconnectEvent(args);
                }

            }
            catch (Exception exp)
            {
                _PacketsSentFailed += 1;

                DisconnectArgs args = new DisconnectArgs(exp, "General Exepction Caught", TcpErrorCodes.SocketSendException);
                FireDisconnectEvent(args);
            }

            return sent;
		}

		/// <summary>
		/// Heartbeat loop. It waits up to 10 seconds on the stop event, and each timeout without a
		/// stop signal sends one ping, but only while the session is Open.
		/// </summary>
		internal void SendKeepAliveThreadProc()
		{
            byte[] msg = new byte[0];
            // One empty KeepAlive packet is built once and reused for every ping.
            TcpRawPacket request = TcpRawPacketWriter.CreatePacketFromBytes((short)ReservedPacketTypes.KeepAlive, msg);
            // The events are created on this thread, which is why they stay null until the thread
            // has started.
            _KeepAliveThreadEvent = new AutoResetEvent(false);
            _KeepAliveResponseEvent = new AutoResetEvent(false);

			while (!_KeepAliveThreadEvent.WaitOne(new TimeSpan(0, 0, 10)))
			{
				// Send a ping packet
                if (_SessionStatus == enumConnectionState.CONNECTED)
                {
                    SendPacket(request);

                    // If no KeepAliveResponse arrives within 1500 ms, the socket is shut down. The
                    // reader thread's Receive then ends, and that thread raises the disconnect.
                    if (!_KeepAliveResponseEvent.WaitOne(1500))
                    {
                        // There has been not response.  So close the connection.
                        BreakConnection();
                    }
                    else
                    {
                        // Clears any signal that arrived after the wait returned, so that it
                        // cannot satisfy the wait for the next ping.
                        _KeepAliveResponseEvent.Reset();
                    }
                }
			}
		}

        /// <summary>
        /// The single entry point for ending a session. Reader, sender, connect and keep-alive
        /// failures all report here. It acts only when the status is not already Disconnected, so a
        /// failure seen by several threads is handled once.
        /// </summary>
        protected internal void FireDisconnectEvent(DisconnectArgs reason)
        {
            // Only Disconnex one time
            if (_SessionStatus != enumConnectionState.DISCONNECTED)
            {
                // Closing first sets the status to Disconnected, so later reports of the same
                // failure return immediately.
                InternalCloseConnectionToServer(reason);

                if ( !_Reconnect )
                {
                    if (null != OnSessionDisconnectEventHandler)
                        OnSessionDisconnectEventHandler(this, reason);
                }
                else if (_SessionStatus != enumConnectionState.RECONNECTING && !IsReconnecting)
                {
                    // Because the close above has just set Disconnected, IsReconnecting is what
                    // blocks a second thread when a failed attempt inside ReconnectThreadProc
                    // reports here. The reason is passed on so it can be raised if all attempts
                    // fail.
                    Thread ReconnectThread = new Thread(ReconnectThreadProc);
                    ReconnectThread.Start(reason);
                }
            }
        }

        /// <summary>
        /// Marks the session Disconnected first so the reader loop stops, stamps the stop time,
        /// then shuts down and closes the socket while ignoring errors.
        /// </summary>
        protected internal void InternalCloseConnectionToServer(DisconnectArgs args)
		{
			try
			{
				_SessionStatus = enumConnectionState.DISCONNECTED;
				
				_ConnectionStopped = DateTime.Now;
							
				if( null != _Client)
				{
					_Client.Client.Shutdown(SocketShutdown.Both);
					_Client.Client.Close();
				}
			}
			catch
			{
                //  No Need For Any Action Here
			}
            finally
            {
                // Always runs, so the session is left holding a fresh TcpClient with the same
                // buffer sizes that a later ConnectToServer can use.
                _Client = new TcpClient();
                _Client.ReceiveBufferSize = _ReceiveBufferSize;
                _Client.SendBufferSize = _ReceiveBufferSize;
            }

		}

		/// <summary>
		/// Tries up to 20 reconnects, sleeping 2 seconds after each failure, so a fully failed run
		/// takes about 40 seconds plus connect time. On success it raises the reconnected event and
		/// returns. If every attempt fails, it raises the disconnect with the original reason.
		/// </summary>
		internal void ReconnectThreadProc( object obj )
		{
			DisconnectArgs args = obj as DisconnectArgs;
			IsReconnecting = true;
			for ( int i = 0; i < 20; i++ )
			{
				// ReConnecting makes ConnectToServer skip ResetCounters, so the totals and the
				// start time carry across the drop.
				_SessionStatus = enumConnectionState.RECONNECTING;
				
				// Between failed attempts the loop closes and replaces the client, so each attempt
				// starts on a new TcpClient.
				if( ConnectToServer() == enumConnectionState.CONNECTED)
				{
					IsReconnecting = false;
					if( null != OnSessionReConnectedEventHandler)
						OnSessionReConnectedEventHandler( this );

					return;
				}

                // Reset it back.
                InternalCloseConnectionToServer(new DisconnectArgs("Reconnecting", TcpErrorCodes.SocketClosed));
				
                //Wait 2 Seonds and
				Thread.Sleep( 2000 );
			}
			// Reached only after all 20 attempts have failed.
			IsReconnecting = false;
            if (null != OnSessionDisconnectEventHandler)
                OnSessionDisconnectEventHandler(this, args);
		}

		/// <summary>
		/// Stamps activity, then calls handlers on the reader thread. A slow handler therefore
		/// delays reading of later packets.
		/// </summary>
		internal void FireNewPacket( TcpRawPacket packet)
		{
			_LastActivity = DateTime.Now;
			
            if (null != OnNewPacketEventHandler)
            {
                try
                {
                    OnNewPacketEventHandler(this, packet);
                }
                catch (Exception exp)
                {
                    if (null != OnNewPacketException)
                        OnNewPacketException(this, exp, packet);
                }
            }
		}

        /// <summary>
        /// Reads the first four payload bytes as a little-endian Int32 through BinaryReader. A
        /// payload shorter than four bytes throws, and the reader thread reports that as an
        /// InvalidPacket disconnect.
        /// </summary>
        internal void SetSessionID(TcpRawPacket rawPacket)
        {
            using (MemoryStream ms = new MemoryStream(rawPacket.PacketData))
            {
                using (BinaryReader reader = new BinaryReader(ms))
                {
                    _SessionID = reader.ReadInt32();
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Dispatches by packet type. SessionID, KeepAlive and KeepAliveResponse are handled here
        /// and never reach handlers; every other type goes to FireNewPacket. Handlers receive the
        /// reader object that the reader thread keeps reusing, so data they need later should be
        /// copied before they return.
        /// </summary>
        internal void InternalCreateRawPacket(TcpRawPacketReader packet)
        {
                switch ((ReservedPacketTypes)packet.PacketType)
                {
                    case ReservedPacketTypes.SessionID:
                        SetSessionID(packet);
                        break;
                    case ReservedPacketTypes.KeepAlive:
                        // we received a ping packet - time to reply.

                        try
                        {

                            // The reply payload is the current UTC time in Unix seconds, as four
                            // BitConverter bytes in machine byte order.
                            int curTime = DateTimeUtilities.ToUnixUtcTime(DateTime.UtcNow);

                            byte[] buffer = BitConverter.GetBytes(curTime);
                            TcpRawPacket response = TcpRawPacketWriter.CreatePacketFromBytes((short)ReservedPacketTypes.KeepAliveResponse, buffer);
                            // Errors are swallowed so that a failed reply does not abort the read
                            // loop; SendPacket has already reported any disconnect itself.
                            SendPacket(response);
                        }
                        catch (Exception)
                        { }
                        break;
                    case ReservedPacketTypes.KeepAliveResponse:
                        // Null until the keep-alive thread has started; a reply arriving before
                        // then is simply dropped.
                        if (null != _KeepAliveResponseEvent)
                            _KeepAliveResponseEvent.Set();
                        break;
                    default:
                        FireNewPacket(packet);
                        break;
                }

            packet = null;
        }
        #endregion

        #region Internal Thread Procs
        /// <summary>
        /// Reader loop, run on its own thread until the status becomes Disconnected or a disconnect
        /// has replaced the client it reads; a reconnect starts a loop of its own. Each Receive
        /// fills the reader's buffer, and the inner loop dispatches every complete packet that one
        /// read holds. Any exception becomes a disconnect report, and that report sets the status
        /// that ends the loop.
        /// </summary>
        internal static void SocketReaderThreadProc(object instance)
        {

            TATcpSession session = instance as TATcpSession;
            int read;
            
            // The reader is sized once, from ReceiveBufferSize as it stands when the thread
            // starts.
            TcpRawPacketReader rawPkt = new TcpRawPacketReader(session.ReceiveBufferSize);
            TcpClient client = session._Client;
            while (session._SessionStatus != enumConnectionState.DISCONNECTED && session._Client == client)
            {
                try
                {
                    // Blocks until data arrives or the socket is closed by another thread.
                    read = client.Client.Receive(rawPkt.ReceiveBuffer, session.ReceiveBufferSize, SocketFlags.None);

                    // A read of zero means the peer closed the connection. Data that arrives while
                    // the status is not Open is also treated as a closure.
                    if (read > 0 && (session._SessionStatus == enumConnectionState.CONNECTED))
                    {
                        try
                        {
                            session._BytesReceived += read;

                            // The array that Append returns is treated as the bytes beyond the
                            // current packet. Take a read holding one whole packet and half of the
                            // next: the first is dispatched, the remainder goes to NewPacket,
                            // PacketComplete is false, and the next Receive continues that second
                            // packet.
                            byte[] data = rawPkt.Append(read);

                            while (rawPkt.PacketComplete)
                            {
                                session.InternalCreateRawPacket(rawPkt);
                                // Counted after dispatch, so reserved heartbeat and session-id
                                // packets are included.
                                session._PacketsReceived++;

                                //
                                // is there another packet in here;
                                //
                                if (data.Length > 0)
                                    data = rawPkt.NewPacket(data, data.Length);
                                else
                                    rawPkt.ResetPacket();
                            }
                        }
                        catch (Exception exp)
                        {
                            // A packet that fails during parsing or dispatch ends the session as
                            // InvalidPacket; the message includes the packet type being processed.
                            String msg = string.Format("SocketReaderThreadProc Error  Error Invalid Packet Exception Msg({0}) PacketType({1}) ", exp.Message, rawPkt.PacketType);
                            DisconnectArgs args = new DisconnectArgs(exp, msg, TcpErrorCodes.InvalidPacket);
                            session.FireDisconnectEvent(args);
                        }
                    }
                    else
                    {
                        // Connection was Closed
                        String msg = string.Format("SocketReaderThreadProc Connection Was Closed. Read({0}) ConnectionState({1})", read, session._SessionStatus);
                        // FireDisconnectEvent marks the session Disconnected, which is this loop's
                        // exit condition.
                        DisconnectArgs args = new DisconnectArgs(msg, TcpErrorCodes.SocketClosed);
                        session.FireDisconnectEvent(args);
                    }
                }
                catch (ObjectDisposedException exp)
                {
                    // Closing the socket from another thread, for example through BreakConnection
                    // or a heartbeat timeout, typically surfaces here while Receive is blocked.
                    // All three handlers report SocketReadException and differ only in their
                    // message text.
                    String msg = string.Format("SocketReaderThreadProc Error ObjectDisposedException Msg({0}) ", exp.Message);
                    DisconnectArgs args = new DisconnectArgs(exp, msg, TcpErrorCodes.SocketReadException);
                    session.FireDisconnectEvent(args);
                    
                }
                catch (ArgumentException exp)
                {
                    String msg = string.Format("SocketReaderThreadProc Error ArgumentException Msg({0}) ", exp.Message);
                    DisconnectArgs args = new DisconnectArgs(exp, msg, TcpErrorCodes.SocketReadException);
                    session.FireDisconnectEvent(args);
                }
                catch (Exception exp)
                {
                    String msg = string.Format("SocketReaderThreadProc Error Exception Msg({0}) ", exp.Message);
                    DisconnectArgs args = new DisconnectArgs(exp, msg, TcpErrorCodes.SocketReadException);
                    session.FireDisconnectEvent(args);
                }
            }
        }
        #endregion

        /// <summary>
        /// Called by ConnectToServer only on a fresh connect, never during a reconnect. It also
        /// clears the session ID.
        /// </summary>
        protected internal void ResetCounters()
        {
            _BytesReceived = 0;
            _BytesSent = 0;
            _LastSocketErrorCode = SocketError.Success;
            _PacketsReceived = 0;
            _PacketsSent = 0;
            _PacketsSentFailed = 0;
            _SessionID = 0;
        }

		/// <summary>
		/// Emables keepalive for the TCP socket
		/// </summary>
		/// <param name="interval"></param>
		/// <param name="duration"></param>
		/// <param name="turnOn"></param>
        public void SetTCPKeepAlive(int interval, int duration, bool turnOn)
        {
            // Output buffer for the IOControl call.
            byte[] inOptionValues = new byte[10];
            //  
            //        * Specify * the frequency in seconds which keep alives are sent and how long  
            //        * to wait for a response to the Keep-Alives.  
            //        
            if (!turnOn)
            {
                // Operating-system TCP keep-alive, separate from the packet heartbeat. Settings
                // apply only to the current socket and are lost when a disconnect replaces
                // _Client.
                _Client.Client.SetSocketOption(SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.KeepAlive, 0);
            }
            else
            {
                _Client.Client.SetSocketOption(SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.KeepAlive, 1);

                using (MemoryStream ms = new MemoryStream())
                {
                    using (BinaryWriter bw = new BinaryWriter(ms))
                    {
                        // The input is 12 bytes: three little-endian uints giving the on flag 1,
                        // then interval, then duration, in the layout that the KeepAliveValues
                        // control code reads.
                        bw.Write((uint)1);
                        bw.Write((uint)interval);
                        bw.Write((uint)duration);

                        byte[] inArray = ms.ToArray();
                        _Client.Client.IOControl(IOControlCode.KeepAliveValues, inArray, inOptionValues); 
                    }
                }
			}
        }

		/// <summary>
		/// Begin Connect to the Server.
		/// </summary>
		public enumConnectionState ConnectToServer()
		{

			// Does nothing when the socket is already connected or a connect is in progress;
			// either way it returns the current status. The DNS lookup and the Connect call both
			// block the calling thread.
			if( !_Client.Connected && _SessionStatus != enumConnectionState.CONNECTING)
			{
				if (_SessionStatus != enumConnectionState.RECONNECTING)
				{
					// A fresh connect restarts the counters and the start time; a reconnect keeps
					// them.
					ResetCounters();
					_ConnectionStarted = DateTime.Now;
				}

				_SessionStatus = enumConnectionState.CONNECTING;

				
				
				try
				{
					IPAddress[] ipAddress = Dns.GetHostAddresses(ServerAddress);
					if (ipAddress.Length >= 1)
					{
						// Only the first address returned by the lookup is tried.
						IPEndPoint ip = new IPEndPoint(ipAddress[0], this.ServerPort);

                        _Client.Connect(ip);
                        // Turning off Nagle's algorithm sends small packets, such as heartbeats,
                        // without waiting to batch them.
                        _Client.NoDelay = true;
						
						//	Init the thread to the thread method
						_socketReaderThread = new Thread(SocketReaderThreadProc);

						// ensure that the other thread hasn't closed the sockeck
						if (SessionStatus == enumConnectionState.CONNECTING)
						{
							// Open communications channel to the server.
							_SessionStatus = enumConnectionState.CONNECTED;
							// Start off our packet requeset thread
                            SetKeepAlivePackets(_sendKeepAlivePackets);

                            // Connect errors are handled by the catches below, and an exception
                            // thrown by a handler here also becomes a ConnectError disconnect,
                            // because they report while the status is Connecting or Open.
                            if (null != OnSessionConnectedEventHandler)
                                OnSessionConnectedEventHandler(this);
						}

						//	and start the thread!!!
						_socketReaderThread.Start(this);
					}
				}
                catch (System.Net.Sockets.SocketException exp)
                {
                    // A failure is reported only while the status is still Connecting or Open, so
                    // a session that another thread closed meanwhile is not reported twice.
                    if (SessionStatus == enumConnectionState.CONNECTING || SessionStatus == enumConnectionState.CONNECTED)
                    {
                        DisconnectArgs args = new DisconnectArgs(exp, "ConnectToServer SocketError(" + exp.ErrorCode.ToString() + ") " + exp.Message, TcpErrorCodes.ConnectError);
                        FireDisconnectEvent(args);
                    }
                }
				catch (Exception exp)
				{
                    if (SessionStatus == enumConnectionState.CONNECTING || SessionStatus == enumConnectionState.CONNECTED)
                    {
                        DisconnectArgs args = new DisconnectArgs(exp, "ConnectToServer GeneralError " + exp.Message, TcpErrorCodes.ConnectError);
                        FireDisconnectEvent(args);
                    }
				}
			}

            return SessionStatus;
		}

		/// <summary>
		/// Stops the heartbeat, then restores the flag so SendKeepAlivePackets still reports the
		/// caller's setting, and shuts down the socket if it is open.
		/// </summary>
		public void CloseConnectToServer()
		{
			// Stop the Keep Alive Packets
			bool oldSendValue = _sendKeepAlivePackets;
            SetKeepAlivePackets(false);
			_sendKeepAlivePackets = oldSendValue;

            if (_SessionStatus != enumConnectionState.DISCONNECTED)
            {
                // The reader thread notices the closed socket and raises the disconnect through
                // FireDisconnectEvent.
                BreakConnection();
            }
		}

        #region Dispose Region
        /// <summary>
        /// Close TCP Connections which releases a resources.  
        /// </summary>
        public void Dispose()
        {
            // Does the full managed cleanup and tells the garbage collector the finalizer is no
            // longer needed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path only marks the object disposed; it touches neither the socket nor the
        /// threads.
        /// </summary>
        ~TATcpSession()
        {
            Dispose(false);
        }

        /// <summary>
        /// Close TCP Connections to properly release resources used by this object when finished
        /// </summary>
        /// <param name="disposing"></param>
        public void Dispose(bool disposing)
        {
            // Runs once. With disposing true it stops heartbeats, detaches every subscriber from
            // each event (each event in its own try), and then closes the connection and the
            // client.
            if (!_disposed)
            {
                _disposed = true;
                // Handlers are detached before the close, so the disconnect that the reader
                // reports afterwards reaches no subscriber.
                if (disposing)
                {
                    try
                    {
                        // Stop the Keep Alive Packets
                        SetKeepAlivePackets(false);

                        // Remove Delegate Events
                        if (null != OnNewPacketEventHandler)
                        {
                            Delegate[] invocationList = OnNewPacketEventHandler.GetInvocationList();
                            for (int i = 0; i < invocationList.Length; i++)
                            {
                                NewPacket packet = (NewPacket)invocationList[i];
                                if (null != packet)
                                    this.OnNewPacketEventHandler -= packet;
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        // Remove Delegate Events
                        if (null != OnSessionConnectedEventHandler)
                        {
                            Delegate[] invocationList = OnSessionConnectedEventHandler.GetInvocationList();
                            for (int i = 0; i < invocationList.Length; i++)
                            {
                                SessionConnected packet = (SessionConnected)invocationList[i];
                                if (null != packet)
                                    this.OnSessionConnectedEventHandler -= packet;
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        // Remove Delegate Events
                        if (null != OnSessionReConnectedEventHandler)
                        {
                            Delegate[] invocationList = OnSessionReConnectedEventHandler.GetInvocationList();
                            for (int i = 0; i < invocationList.Length; i++)
                            {
                                SessionReConnected packet = (SessionReConnected)invocationList[i];
                                if (null != packet)
                                    this.OnSessionReConnectedEventHandler -= packet;
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        // Remove Delegate Events
                        if (null != OnServerClientConnectedEventHandler)
                        {
                            Delegate[] invocationList = OnServerClientConnectedEventHandler.GetInvocationList();
                            for (int i = 0; i < invocationList.Length; i++)
                            {
                                ServerClientConnected packet = (ServerClientConnected)invocationList[i];
                                if (null != packet)
                                    this.OnServerClientConnectedEventHandler -= packet;
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        // Remove Delegate Events
                        if (null != OnSessionDisconnectEventHandler)
                        {
                            Delegate[] invocationList = OnSessionDisconnectEventHandler.GetInvocationList();
                            for (int i = 0; i < invocationList.Length; i++)
                            {
                                SessionDisconnect packet = (SessionDisconnect)invocationList[i];
                                if (null != packet)
                                    this.OnSessionDisconnectEventHandler -= packet;
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        // Remove Delegate Events
                        if (null != OnNewPacketException)
                        {
                            Delegate[] invocationList = OnNewPacketException.GetInvocationList();
                            for (int i = 0; i < invocationList.Length; i++)
                            {
                                NewPacketException packet = (NewPacketException)invocationList[i];
                                if (null != packet)
                                    this.OnNewPacketException -= packet;
                            }
                        }
                    }
                    catch { }

					// ensure that the keep alive is disabled
					CloseConnectToServer();

					// Close the client
					_Client.Close();
                }
            }
        }
        #endregion Dispose Region

		/// <summary>
		/// Function to send a packet of bytes to the server or the client..
		/// </summary>
		/// <param name="packet"></param>
		/// <returns></returns>
        /// 
		public int SendPacket(TcpRawPacket packet)
		{
            // Sends only while Open. In any other state it returns 0 and neither counts a failure
            // nor raises anything.
            int sent = 0;
			try
			{
				if ( _SessionStatus == enumConnectionState.CONNECTED)
				{
					sent = PushPacket(packet);

				
					return sent;
				}
			}
			catch (Exception exp)
			{
				_PacketsSentFailed += 1;

                DisconnectArgs args = new DisconnectArgs(exp, "General Exepction Caught", TcpErrorCodes.SocketSendException);
                FireDisconnectEvent(args);
			}

			return sent;
		}

		/// <summary>
		/// Send a packet of bytes to the receiver.
		/// </summary>
		/// <param name="packetType">Packet Type of the Packet</param>
		/// <param name="buffer">Data Byte array</param>
		/// <param name="offset">Offset from the byte array to get the data from.</param>
		/// <param name="length">total data length to send from the buffer.</param>
		/// <returns></returns>
		public int SendBytes(System.Int16 packetType, byte[] buffer, int offset, int length)
		{
            // Copies the slice into a packet of the given type and sends it through SendPacket.
            byte[] data = new byte[length];
            Buffer.BlockCopy(buffer, offset, data, 0, length);
            return SendPacket(TcpRawPacketWriter.CreatePacketFromBytes(packetType, data));
		}

		/// <summary>
		///  Send a packet of bytes to the receiver.  Works when _SessionStatus = SessionConnecting.  
		///  Used during reconnect so there isn't an SessionOpen event fired when this is sending. 
		/// </summary>
		/// <param name="packetType">Packet Type of the Packet</param>
		/// <param name="buffer">Data Byte array</param>
		/// <returns></returns>
		public int SendImmediateBytes(System.Int16 packetType, byte[] buffer)
		{
            // Goes straight to PushPacket while Open, without SendPacket's outer exception
            // handler.
            int sent = 0;
			if( _SessionStatus == enumConnectionState.CONNECTED)
			{
				sent = PushPacket(TcpRawPacketWriter.CreatePacketFromBytes(packetType,buffer));
			}

			return sent;
		}

		/// <summary>
		/// Convenience overload covering the whole buffer.
		/// </summary>
		public int SendBytes(System.Int16 packetType, byte[] buffer)
		{
			return SendBytes(packetType,buffer,0,buffer.Length);
		}
		
		

		/// <summary>
		/// With a remote end point it shows the remote address and the local port; otherwise it
		/// shows only the session ID and the counters.
		/// </summary>
		public override string ToString()
		{
            if (_Client.Client.RemoteEndPoint != null)
            {
                return "IPAddress(" + IPAddress.Parse(((IPEndPoint)_Client.Client.RemoteEndPoint).Address.ToString()) + ") Port(" +
                    ((IPEndPoint)_Client.Client.LocalEndPoint).Port.ToString() + ") " +
                    "BytesCompSent(" + _BytesSent.ToString("N0") + ") BytesReceived(" + this._BytesReceived.ToString("N0") + ") " +
                    "PacketSent(" + this._PacketsSent.ToString("N0") + ") PacketsReceived(" + this._PacketsReceived.ToString("N0") + ")) " +
                    "SessionID(" + _SessionID + ")";
            }
            else
            {
                return "SessionID(" + _SessionID + ") " +
                    "BytesCompSent(" + _BytesSent.ToString("N0") + ") BytesReceived(" + this._BytesReceived.ToString("N0") + ") " +
                    "PacketSent(" + this._PacketsSent.ToString("N0") + ") PacketsReceived(" + this._PacketsReceived.ToString("N0") + ")";
            }
            
		}
	
        /// <summary>
        /// Shuts down and closes the socket only while the status is Open, and it leaves the status
        /// unchanged. The disconnect is raised later by the reader thread when its Receive fails.
        /// Errors are ignored, so calling it on an already closed socket has no effect.
        /// </summary>
        public void BreakConnection()
        {
            try
            {
                if (_Client != null)
                {
                    if(_SessionStatus == enumConnectionState.CONNECTED)
                    {
                        _Client.Client.Shutdown(SocketShutdown.Both);
                        _Client.Client.Close();
                    }
                }

            }
            catch (Exception)
            {
                
            }
        }
	}
}
