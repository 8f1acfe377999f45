// Stand-in for the futures broker's GF.Api client library: the client object, its API thread
// (GFClientRunner, Threading.Invoke / BeginInvoke) and the error log. It contacts no address:
// the "server" is the in-process Exchange (Exchange.cs).
using GF.Api.Accounts;
using GF.Api.Connection;
using GF.Api.Contracts;
using GF.Api.Impl;
using GF.Api.Orders;
using GF.Api.Subscriptions;
using GF.Api.Threading;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace GF.Api
{
    public delegate void GFEventHandler<TArgs>(IGFClient client, TArgs e);

    public interface IGFClient
    {
        ConnectionApi Connection { get; }
        LoggingApi Logging { get; }
        ThreadingApi Threading { get; }
        ContractsApi Contracts { get; }
        SubscriptionsApi Subscriptions { get; }
        AccountsApi Accounts { get; }
        OrdersApi Orders { get; }
    }

    public sealed class ErrorOccurredEventArgs : EventArgs
    {
        internal ErrorOccurredEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
    }

    public sealed class LoggingApi
    {
        readonly IGFClient m_client;
        internal LoggingApi(IGFClient client) { m_client = client; }

        public event GFEventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        internal void Raise(Exception exception) { ErrorOccurred?.Invoke(m_client, new ErrorOccurredEventArgs(exception)); }
    }
}

namespace GF.Api.Impl
{
    public static class GFApi
    {
        public static IGFClient CreateClient() { return new GFClient(); }
    }

    internal sealed class GFClient : IGFClient
    {
        internal GFClient()
        {
            Connection = new ConnectionApi(this);
            Logging = new LoggingApi(this);
            Threading = new ThreadingApi(this);
            Contracts = new ContractsApi(this);
            Subscriptions = new SubscriptionsApi(this);
            Accounts = new AccountsApi(this);
            Orders = new OrdersApi(this);
        }

        public ConnectionApi Connection { get; }
        public LoggingApi Logging { get; }
        public ThreadingApi Threading { get; }
        public ContractsApi Contracts { get; }
        public SubscriptionsApi Subscriptions { get; }
        public AccountsApi Accounts { get; }
        public OrdersApi Orders { get; }

        /// <summary>Name of the user logged in through this client; null while not connected.</summary>
        internal string User;
    }
}

namespace GF.Api.Threading
{
    /// <summary>Runs the client's API thread: every event of the client is raised on it.</summary>
    public sealed class GFClientRunner
    {
        readonly ThreadingApi m_threading;
        Thread m_thread;

        public GFClientRunner(IGFClient client) { m_threading = client.Threading; }

        public void Start()
        {
            if (m_thread != null)
                return;
            m_thread = new Thread(m_threading.Run) { IsBackground = true, Name = "GF API" };
            m_threading.Thread = m_thread;
            m_thread.Start();
        }

        public void Stop()
        {
            if (m_thread == null)
                return;
            m_threading.BeginInvoke(null);
            if (Thread.CurrentThread != m_thread)
                m_thread.Join();
            m_thread = null;
        }
    }

    public sealed class ThreadingApi
    {
        readonly GFClient m_client;
        readonly BlockingCollection<Action> m_queue = new BlockingCollection<Action>();
        internal Thread Thread;

        internal ThreadingApi(GFClient client) { m_client = client; }

        /// <summary>Runs the action on the API thread and waits for it; inline when no API thread runs.</summary>
        public void Invoke(Action action)
        {
            var thread = Thread;
            if (thread == null || thread == System.Threading.Thread.CurrentThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                m_queue.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw error;
        }

        /// <summary>Queues the action for the API thread; a null action stops the thread.</summary>
        public void BeginInvoke(Action action) { m_queue.Add(action); }

        internal void Run()
        {
            foreach (var action in m_queue.GetConsumingEnumerable())
            {
                if (action == null)
                    break;
                try { action(); }
                catch (Exception e) { m_client.Logging.Raise(e); }
            }
            Thread = null;
        }
    }
}
