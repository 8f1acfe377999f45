using System.Net;

namespace Transact.Communications.UDP
{
    /// <summary>
    /// A named destination for TAUDPServer; the address is resolved once, to its first address.
    /// </summary>
    public class UDPEndPoints
    {
        public UDPEndPoints(string name, string address, int port)
        {
            Name = name;
            EndPoint = new IPEndPoint(Dns.GetHostAddresses(address)[0], port);
        }

        public string Name { get; private set; }
        public IPEndPoint EndPoint { get; private set; }
    }
}
