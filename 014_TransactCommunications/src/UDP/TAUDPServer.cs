using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Transact.Utilities.Exceptions;

namespace Transact.Communications.UDP
{
    /// <summary>
    /// Sends datagrams from one local socket to endpoints registered by name; names are unique in
    /// the list.
    /// </summary>
    public class TAUDPServer
    {
        #region Member Variable

        /// <summary>
        /// UDP Client 
        /// </summary>
        private UdpClient _Client;

        /// <summary>
        /// List of UDP EndPoints that this server can send to.
        /// </summary>
        private List<UDPEndPoints> _EndPoints;

        private string _BindAddress;

        private int _SendBufferSize;

        #endregion

        public List<UDPEndPoints> GetEndPointMap
        {
            get { return _EndPoints; }
        }

        public string BindAddress
        {
            get { return _BindAddress; }
            set { _BindAddress = value; }
        }

        public TAUDPServer(string bindAddress, int sendBufferSize)
        {
            _BindAddress = bindAddress;
            _SendBufferSize = sendBufferSize;
            _EndPoints = new List<UDPEndPoints>();
        }

        private bool InitUDPServer()
        {
            IPAddress[] ipAddress = Dns.GetHostAddresses(_BindAddress);
            if (ipAddress.Length >= 1)
            {
                // Port 0 lets the system choose the local sending port.
                IPEndPoint localIPEndPoint = new IPEndPoint(ipAddress[0], 0);
                _Client = new UdpClient(localIPEndPoint);
                _Client.Client.SendBufferSize = _SendBufferSize;
                // Datagrams sent to multicast addresses cross at most 12 router hops.
                _Client.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 12);
                // ReuseAddress is set after the UdpClient constructor has already bound the
                // socket, so it does not affect that bind.
                _Client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                _Client.DontFragment = true;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Starts UDP transmission server if already initialized.
        /// </summary>
        /// <returns>True - server started / False - Server not Stared</returns>
        public bool StartUDPServer()
        {
            // Each call builds a new UdpClient, so calling it twice without ShutdownServer leaves
            // the earlier socket open.
            return InitUDPServer();
        }

        /// <summary>
        /// Closes Summary of the UDP Client.
        /// </summary>
        public void ShutdownServer()
        {
            // Throws if the server was never started, since _Client is only created by
            // StartUDPServer.
            _Client.Close();
        }

        /// <summary>
        /// Determines whether an endpoint with the given name has been added.
        /// </summary>
        /// <param name="name">name associated with the UDPServer.</param>
        /// <returns>True if an endpoint with that name exists.</returns>
        public bool EndPointExist(string name)
        {
            return _EndPoints.Exists(ep => ep.Name == name);
        }

        /// <summary>
        /// Adds Other UDP servers which to blast UDP Packets to when
        /// the "SendPacket" method is invoked.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="address">The address.</param>
        /// <param name="port">The port.</param>
        /// <returns>True if added Successfully- False if endpoint server name already exists.</returns>
        public bool AddEndPoint(string name, string address, int port)
        {
            bool retVal = false;

            // A name already in the list is refused and the existing endpoint is kept unchanged.
            if (_EndPoints.Exists(ep => ep.Name == name) == false)
            {
                UDPEndPoints ep = new UDPEndPoints(name, address, port);
                _EndPoints.Add(ep);
                retVal = true; 
            }
            return retVal;
        }

        /// <summary>
        /// Removes the end point.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>True if the endpoint was removed.</returns>
        public bool RemoveEndPoint(string name)
        {
            bool retVal = false;

            if (_EndPoints.Exists(ep => ep.Name == name) == true)
            {
                // Names are unique, so Find returns the only match.
                _EndPoints.Remove(_EndPoints.Find(ep => ep.Name == name));
                retVal = true;
            }
            return retVal;
        }

        private int SendPacket(IPEndPoint endPoint, byte[] data)
        {
            // The whole array goes out as one datagram; the return value is the number of bytes
            // sent.
            return _Client.Send(data, data.Length, endPoint);
        }

        /// <summary>
        /// Sends a UDP packet to UDP endpoints registered with that name
        /// not using connection less UDP Datagram.
        /// </summary>
        /// <param name="name">Name/Key of an already added UPDServer.</param>
        /// <param name="data">byte array of data to blast out.</param>
        public int SendPacket(string name, byte[] data)
        {
            // An unknown name throws instead of returning 0, so callers can tell a missing
            // endpoint from an empty send.
            if (_EndPoints.Exists(ep => ep.Name == name) == true)
            {
                return SendPacket(_EndPoints.Find(ep => ep.Name == name).EndPoint, data);
            }
            else
            {
                throw new TAException(String.Format("Endpoint: ({0}) does not exist.", name));
            }
        }
    }
}
