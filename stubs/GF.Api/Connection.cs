// Stand-in for the GF.Api connection: the ConnectionContextBuilder's values, the login against
// the stand-in's own user list (Server.Login), LoginCompleted / LoginFailed with a FailReason,
// Disconnect and Disconnected. Events are raised on the client's API thread.
using GF.Api.Impl;
using GF.Api.Values.Users;
using System;

namespace GF.Api.Values.Users
{
    public enum FailReason
    {
        InvalidUserOrPassword,
        AlreadyLoggedIn,
        InvalidClientVersion,
        SoftwareIsNotPermitted,
        PasswordExpired
    }
}

namespace GF.Api.Connection
{
    public enum DisconnectionReason
    {
        UserRequested,
        LoggedInElsewhere
    }

    public sealed class ConnectionContext
    {
        internal ConnectionContext() { }
        public string UserName { get; internal set; }
        public string Password { get; internal set; }
        public string Host { get; internal set; }
        public int Port { get; internal set; }
        public string UUID { get; internal set; }
        public bool ForceLogin { get; internal set; }
    }

    public sealed class ConnectionContextBuilder
    {
        readonly ConnectionContext m_context = new ConnectionContext();

        public ConnectionContextBuilder WithUserName(string value) { m_context.UserName = value; return this; }
        public ConnectionContextBuilder WithPassword(string value) { m_context.Password = value; return this; }
        public ConnectionContextBuilder WithHost(string value) { m_context.Host = value; return this; }
        public ConnectionContextBuilder WithPort(int value) { m_context.Port = value; return this; }
        public ConnectionContextBuilder WithUUID(string value) { m_context.UUID = value; return this; }
        public ConnectionContextBuilder WithForceLogin(bool value) { m_context.ForceLogin = value; return this; }
        public ConnectionContext Build() { return m_context; }
    }

    public sealed class LoginCompleteEventArgs : EventArgs { }

    public sealed class LoginFailedEventArgs : EventArgs
    {
        internal LoginFailedEventArgs(FailReason reason) { FailReason = reason; }
        public FailReason FailReason { get; }
    }

    public sealed class DisconnectedEventArgs : EventArgs
    {
        internal DisconnectedEventArgs(DisconnectionReason reason, string message) { Reason = reason; Message = message; }
        public DisconnectionReason Reason { get; }
        public string Message { get; }
    }

    public sealed class ConnectionApi
    {
        internal ConnectionApi(GFClient client) { Aggregate = new AggregateConnection(client); }
        public AggregateConnection Aggregate { get; }
    }

    public sealed class AggregateConnection
    {
        readonly GFClient m_client;
        internal AggregateConnection(GFClient client) { m_client = client; }

        public event GFEventHandler<LoginCompleteEventArgs> LoginCompleted;
        public event GFEventHandler<LoginFailedEventArgs> LoginFailed;
        public event GFEventHandler<DisconnectedEventArgs> Disconnected;

        public bool IsConnected { get { return m_client.User != null; } }

        /// <summary>
        /// Connect ignores the context's Host, Port and UUID, where the real GF.Api uses them to
        /// reach a broker server. Here the name and password are checked at once against the
        /// two-user list in Server.cs. Only the outcome event is queued to the API thread.
        /// </summary>
        public void Connect(ConnectionContext context)
        {
            FailReason? reason = Server.Login(m_client, context);
            m_client.Threading.BeginInvoke(() =>
            {
                if (reason == null)
                    LoginCompleted?.Invoke(m_client, new LoginCompleteEventArgs());
                else
                    LoginFailed?.Invoke(m_client, new LoginFailedEventArgs(reason.Value));
            });
        }

        public void Disconnect()
        {
            if (IsConnected)
                Drop(DisconnectionReason.UserRequested, "Disconnected by the user");
        }

        internal void Drop(DisconnectionReason reason, string message)
        {
            Server.Logout(m_client);
            m_client.Threading.BeginInvoke(() => Disconnected?.Invoke(m_client, new DisconnectedEventArgs(reason, message)));
        }
    }
}
