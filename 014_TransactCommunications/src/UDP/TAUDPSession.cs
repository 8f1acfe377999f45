using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Transact.CommonEnums;

namespace Transact.Communications.UDP
{
    /// <summary>
    /// Receives datagrams from one multicast group on a background thread and reports connect,
    /// disconnect and each packet through events.
    /// </summary>
    public class TAUDPSession : IDisposable
    {
        #region Events, Delegates

        /// <summary>
        /// The type of the read_ callback delegate
        /// </summary>
        public delegate void NewPacket(TAUDPSession sender, byte[] packet);
        /// <summary>
        /// The read_ callback event
        /// </summary>
        public event NewPacket OnNewPacketEventHandler;

        /// <summary>
        /// The type of the connected callback delegate
        /// </summary>
        public delegate void SessionConnected(TAUDPSession sender);
        /// <summary>
        /// The connected callback event
        /// </summary>
        public event SessionConnected OnSessionConnectedEventHandler;

        /// <summary>
        /// The type of the disconnected callback delegate
        /// </summary>
        public delegate void SessionDisconnect(TAUDPSession sender, DisconnectArgs reason);
        /// <summary>
        /// The disconnected callback event
        /// </summary>
        public event SessionDisconnect OnSessionDisconnectEventHandler;
        #endregion

        #region Member Variable
        /// <summary>
        /// Address that this UDP client should bind to.
        /// </summary>
        private string _BindAddress;

        /// <summary>
        /// UDP Client 
        /// </summary>
        internal UdpClient _Client;

        /// <summary>
        /// Holds the IPAddressed obtained from the server address
        /// </summary>
        private IPAddress[] _IpAddress;       

        /// <summary>
        /// Async reed thread wait event.
        /// </summary>
        internal AutoResetEvent _ReadThreadWait;

        /// <summary>
        /// Holds remote ip endpoint
        /// </summary>
        internal IPEndPoint _RemoteIPEndPoint;

        /// <summary>
        /// The address to connect to.
        /// </summary>
        string _ServerAddress;

        /// <summary>
        /// The port to connect to..
        /// </summary>
        int _ServerPort;

        /// <summary>
        /// Current session status.
        /// </summary>
        enumConnectionState _SessionStatus;

        private Thread _SocketReaderThread;

        #endregion

        #region Properties
        public string BindAddress
        {
            get { return _BindAddress; }
        }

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
        /// Gets the socket Readers current status.
        /// </summary>
        /// <value>The session status.</value>
        public enumConnectionState SessionStatus
        {
            get { return _SessionStatus; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Name Value Constructor. Sets up the bind address, server address, server port and receive buffer size.
        /// </summary>
        /// <param name="bindAddress">The local address to bind to.</param>
        /// <param name="serverAddress">The multicast group address.</param>
        /// <param name="serverPort">The port.</param>
        /// <param name="clientRecievebufferSize">Receive buffer size of the socket.</param>
        public TAUDPSession(
            string bindAddress,            
            string serverAddress,
            int serverPort, 
            int clientRecievebufferSize)
        {
            _SocketReaderThread = null;
            _BindAddress = bindAddress;
            _ServerAddress = serverAddress;
            _ServerPort = serverPort;
            _Client = new UdpClient();
            // ReuseAddress is set before binding so that several sessions on one host can bind the
            // same multicast port.
            _Client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
            _Client.Client.ReceiveBufferSize = clientRecievebufferSize;
            // DontFragment is set so datagrams go out with the IP don't-fragment flag.
            _Client.DontFragment = true;
            _SessionStatus = enumConnectionState.DISCONNECTED;
            _ReadThreadWait = new AutoResetEvent(false);
        }

        #endregion

        #region public Functions
        /// <summary>
        /// Closes the socket connection.
        /// </summary>
        public void CloseConnectToServer()
        {
            InternalCloseConnectionToServer();
        }

        /// <summary>
        /// Creates a socket connection to the TagServer based on the IP address and port stored in the reader object.
        /// Fires the OnConnected event if a connection was established or the OnDisconnected event if there was an error
        /// </summary>    
        /// <returns>The current (enumConnectionState) Connection State</returns>
        public enumConnectionState ConnectToServer()
        {
            // The error paths below raise a disconnect once the group has resolved and the state
            // has left DISCONNECTED, so a failed connect fires the event and returns DISCONNECTED.
            if (_SessionStatus != enumConnectionState.CONNECTING)
            {
                DisconnectArgs disconArgs;

                try
                {
                    _IpAddress = Dns.GetHostAddresses(ServerAddress);
                    // A group name that resolves to nothing leaves the session disconnected and
                    // returns quietly.
                    if(_IpAddress.Length >= 1)
                    {
                        _SessionStatus = enumConnectionState.CONNECTING;
                        // The socket is bound to the first address of the bind name, on the same
                        // port as the group.
                        IPEndPoint localIPEndPoint = new IPEndPoint(Dns.GetHostAddresses(_BindAddress)[0], _ServerPort);
                        _Client.Client.Bind(localIPEndPoint);
                        
                        IPEndPoint remoteIPEndPoint = new IPEndPoint(_IpAddress[0], _ServerPort);
                        // A multicast TTL of 12 limits how many router hops datagrams from this
                        // socket can cross.
                        _Client.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 12);

                        _RemoteIPEndPoint = remoteIPEndPoint;
                        _Client.JoinMulticastGroup(_IpAddress[0]);

                        // The state must be CONNECTED before the reader thread starts, since its
                        // loop runs only while that holds.
                        _SessionStatus = enumConnectionState.CONNECTED;
                    
                        if (OnSessionConnectedEventHandler != null)
                        {
                            OnSessionConnectedEventHandler(this);
                        }

                        _SocketReaderThread = new Thread(new ThreadStart(ReceiveDataThreadProc));
                        _SocketReaderThread.Start();
                    }
                }
                catch (SocketException ex)
                {
                    if (_SessionStatus != enumConnectionState.DISCONNECTED)
                    {
                        disconArgs = new DisconnectArgs(ex, "ConnectToServer SocketError(" + ex.ErrorCode.ToString() + ") " + ex.Message, TcpErrorCodes.ConnectError);
                        FireDisconnectEvent(enumConnectionState.DISCONNECTED, disconArgs);
                    }
                }
                catch (System.Exception ex)
                {
                    if (_SessionStatus != enumConnectionState.DISCONNECTED)
                    {
                        disconArgs = new DisconnectArgs(ex, "ConnectToServer GeneralError " + ex.Message, TcpErrorCodes.ConnectError);
                        FireDisconnectEvent(enumConnectionState.DISCONNECTED, disconArgs);
                    }
                }
            }

            return SessionStatus;
        }

        #endregion

        #region  IDisposable Members

        /// <summary>
        /// Dispose only closes the connection; nothing else is released.
        /// </summary>
        public void Dispose()
        {
            InternalCloseConnectionToServer();
        }

        #endregion        
        
        /// <summary>
        /// RxD session disconnected event.
        /// </summary>
        protected internal void FireDisconnectEvent(enumConnectionState state, DisconnectArgs reason)
        {
            // The state is set before closing, so a caller passing a state other than DISCONNECTED
            // still ends up DISCONNECTED once the close runs.
            _SessionStatus = state;
            InternalCloseConnectionToServer();
            if (OnSessionDisconnectEventHandler != null)
            {
                OnSessionDisconnectEventHandler(this, reason);
            }
        }

        /// <summary>
        /// Raise New Packet Event.
        /// </summary>
        /// <param name="packet">the data read off the wire.</param>
        internal void FireNewPacket(byte[] packet)
        {
            // Exceptions from handlers are swallowed so a failing subscriber cannot stop the
            // receive loop.
            try
            {
                if (OnNewPacketEventHandler != null)
                {
                    OnNewPacketEventHandler(this, packet);
                }
            }
            catch (Exception){}
        }

        /// <summary>
        /// Internals the close connection to server.
        /// </summary>
        protected internal void InternalCloseConnectionToServer()
        {
            try
            {
                try
                {
                    // The group is dropped only if one was resolved; a failed drop does not
                    // stop the socket close. The finally still marks the session DISCONNECTED.
                    try
                    {
                        if (_IpAddress != null)
                        {
                            _Client.DropMulticastGroup(_IpAddress[0]);
                        }
                    }
                    catch
                    {
                    }
                    _Client.Client.Shutdown(SocketShutdown.Both);
                    _Client.Client.Close();
                    _SessionStatus = enumConnectionState.DISCONNECTED;
                }
                catch
                {
                }
            }
            finally
            {
                // Runs on every path, so the reader loop always sees DISCONNECTED after a close
                // and exits.
                _SessionStatus = enumConnectionState.DISCONNECTED;
            }
        }

        /// <summary>
        /// Socket data reader thread procedure.
        /// </summary>
        private void ReceiveDataThreadProc()
        {
            // Receive blocks until a datagram arrives; closing the socket from another thread
            // makes it throw, which ends the loop through the disconnect path.
            byte[] receivedData = null;

            while (_SessionStatus == enumConnectionState.CONNECTED)
            {
                try
                {
                    // Receive overwrites _RemoteIPEndPoint with the sender of each datagram, so
                    // after the first packet it no longer holds the group address.
                    receivedData = _Client.Receive(ref _RemoteIPEndPoint);
                    // The state is checked again because a close may have happened while Receive
                    // was blocked; packets received after that are dropped.
                    if (this.SessionStatus == enumConnectionState.CONNECTED)
                    {
                        try
                        {
                            FireNewPacket(receivedData);
                        }
                        catch (ThreadAbortException ex)
                        {
                            DisconnectArgs disconArgs = new DisconnectArgs(ex, "Read_Callback Error: " + ex.Message, TcpErrorCodes.SocketReadException);
                            FireDisconnectEvent(enumConnectionState.DISCONNECTED, disconArgs);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (ThreadAbortException ex)
                {
                    DisconnectArgs disconArgs = new DisconnectArgs(ex, "Read_Callback Error: " + ex.Message, TcpErrorCodes.SocketReadException);
                    FireDisconnectEvent(enumConnectionState.DISCONNECTED, disconArgs);
                }
                catch (SocketException ex)
                {
                    DisconnectArgs disconArgs = new DisconnectArgs(ex, "Read_Callback Error: " + ex.Message, TcpErrorCodes.SocketReadException);
                    FireDisconnectEvent(enumConnectionState.DISCONNECTED, disconArgs);
                }
                catch (ObjectDisposedException ex)
                {
                    DisconnectArgs disconArgs = new DisconnectArgs(ex, "Read_Callback Error: " + ex.Message, TcpErrorCodes.SocketReadException);
                    FireDisconnectEvent(enumConnectionState.DISCONNECTED, disconArgs);
                }
                catch (Exception ex)
                {
                    DisconnectArgs disconArgs = new DisconnectArgs(ex, "Read_Callback Error: " + ex.Message, TcpErrorCodes.SocketReadException);
                    FireDisconnectEvent(enumConnectionState.DISCONNECTED, disconArgs);
                }
            }

            // Signals that the reader thread has finished.
            _ReadThreadWait.Set();
        }

        protected internal void ResetCounters()
        {
            
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>A one line representation of this instance.</returns>
        public override string ToString()
        {
            // RemoteEndPoint is null unless the socket was connected, so a session that only
            // joined a group returns an empty string.
            if (_Client.Client.RemoteEndPoint != null)
            {
                return "IPAddress(" + System.Net.IPAddress.Parse(((IPEndPoint)_Client.Client.RemoteEndPoint).Address.ToString()) + ") " + "Port(" + ((IPEndPoint)_Client.Client.LocalEndPoint).Port.ToString() + ")";
            }
            else
                return "";
        }
    }
}
