/*
 * Logs a new session in with the ConnectionArgs' credentials and connection. Created on a thread
 * whose SynchronizationContext pumps: once the session is connected and its tables are loaded, the
 * Connection is created there and handed to OnSuccessConnection; a failed login is handed to
 * OnFailedConnection there. Dispose ends what it started: the Connection, or else the session.
 */
using System;
using System.Threading;
using BranoVex.Extensions;
using fxcore2;

namespace BranoVex.Operations
{
    public sealed class ConnectOperation : IDisposable
    {
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;
        private readonly ConnectionArgs connectionArgs;
        private readonly O2GSession session = new O2GSession();
        private Connection connection;
        private bool disposed;

        public ConnectOperation(ConnectionArgs connectionArgs)
        {
            this.connectionArgs = connectionArgs;
            session.SessionStatusChanged += OnSessionStatusChanged;
            session.LoginFailed += OnLoginFailed;
            session.login(connectionArgs.Login, connectionArgs.Password, connectionArgs.ConnectionUrl, connectionArgs.ConnectionName);
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            Unsubscribe();
            if (connection != null)
            {
                connection.Dispose();
            }
            else
            {
                session.logout();
            }
        }

        private void OnSessionStatusChanged(object sender, SessionStatusEventArgs eventArgs)
        {
            if (session.Connected())
            {
                synchronizationContext.Post(state => OnConnected(), null);
            }
        }

        private void OnConnected()
        {
            if (disposed)
            {
                return;
            }

            Unsubscribe();
            connection = new Connection(session, connectionArgs.OnConnectionDisconnected);
            connectionArgs.OnSuccessConnection(connection);
        }

        private void OnLoginFailed(object sender, LoginFailedEventArgs eventArgs)
        {
            synchronizationContext.Post(
                state =>
                    {
                        if (!disposed)
                        {
                            connectionArgs.OnFailedConnection(eventArgs.Error.ParseJalmerexErrorMessage());
                        }
                    },
                null);
        }

        private void Unsubscribe()
        {
            session.LoginFailed -= OnLoginFailed;
            session.SessionStatusChanged -= OnSessionStatusChanged;
        }
    }
}
