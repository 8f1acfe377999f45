/*
 * Argument bag for opening a connection. It holds credentials, a URL and a connection name, plus
 * callbacks for success with the Connection, failure with a message, and a later disconnect.
 * ConnectionFactory.Connect passes it to ConnectOperation and returns that as a disposable handle.
 */
using System;
using BranoVex.Operations;

namespace BranoVex
{
    public class ConnectionArgs
    {
        public Action<Connection> OnSuccessConnection { get; set; }
        public Action<string> OnFailedConnection { get; set; }
        public Action OnConnectionDisconnected { get; set; }
        public string Login { get;set; }
        public string Password { get;set; }
        public string ConnectionUrl { get;set; }
        public string ConnectionName { get; set; }
    }

    public static class ConnectionFactory
    {
        public static IDisposable Connect(ConnectionArgs connectionArgs)
        {
            return new ConnectOperation(connectionArgs);
        }
    }
}
