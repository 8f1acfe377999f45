/*
 * Runs queued test cases one at a time on a dedicated thread that the constructor starts. Run
 * appends execute messages to a shared list, and the thread takes one message per pass, sleeping
 * 200 ms between passes. Each test case runs in a new application domain through an
 * IsolatedTestCaseWrapper; afterwards the wrapper is cleaned up and the domain unloaded. Start,
 * completion and run completion are reported through the events object. Abort clears the queue and
 * aborts the current wrapper. Stop also queues a Stop message first and waits for the thread to
 * exit. All shared fields are guarded by _SyncRoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using ManagedPluginHost;

namespace TradingAPITestRunner
{
    internal class TestCaseRunner
    {
        /// <summary>
        /// A queue item for the worker thread. Argument holds the TestCase for execute messages and
        /// is unset for Stop.
        /// </summary>
        private class ThreadMessage
        {
            public enum Type
            {
                ExecuteTestCase,
                Stop
            }

            public readonly Type MessageType;
            public readonly object Argument;

            public ThreadMessage(Type Type)
            {
                MessageType = Type;
            }

            public ThreadMessage(Type Type, object Arg)
                : this(Type)
            {
                Argument = Arg;
            }
        }


        private AppDomain _Domain;
        private readonly Thread _Thread;
        private readonly LinkedList<ThreadMessage> _Messages;
        private IsolatedTestCaseWrapper _TestCaseWrapper;
        private readonly object _SyncRoot;


        public TestCaseRunner(TestCaseRunnerEvents Events)
        {
            this.Events = Events;

            CreateSeparateDomain = true;

            _SyncRoot = new object();

            _Messages = new LinkedList<ThreadMessage>();

            // The loop in ExecutionThread exits only after it handles a Stop message.
            _Thread = new Thread(ExecutionThread);
            _Thread.Start();
        }

        public void Abort()
        {
            lock (_SyncRoot)
            {
                IsAborted = true;

                // Clearing the queue drops pending test cases. The running case is aborted through
                // its wrapper, and IsAborted makes its completion report carry no error.
                _Messages.Clear();

                if (_TestCaseWrapper != null)
                {
                    _TestCaseWrapper.Abort();
                }
            }
        }

        private void ExecutionThread()
        {
            while (true)
            {
                ThreadMessage message = null;

                lock (_SyncRoot)
                {
                    if (_Messages.Count > 0)
                    {
                        message = _Messages.First.Value;
                        // The message is taken under the lock but handled outside it, so Run,
                        // Abort and Stop are not blocked while a test executes.
                        _Messages.RemoveFirst();
                    }
                }

                if (message != null)
                {
                    switch (message.MessageType)
                    {
                        case ThreadMessage.Type.ExecuteTestCase:
                            ExecuteTestCase((TestCase)message.Argument);
                            break;

                        case ThreadMessage.Type.Stop:
                            bool runStop;

                            lock (_SyncRoot)
                            {
                                // IsRunning is read and cleared together, so run completion is
                                // reported once, and not at all if no run was in progress.
                                runStop = IsRunning;
                                IsRunning = false;
                            }

                            if (runStop)
                            {
                                Events.OnTestRunCompleted(this);
                            }

                            return;
                    }

                    bool runCompleted;

                    lock (_SyncRoot)
                    {
                        // Run completion fires only when the queue is empty after a test. For
                        // example, a Run with three cases fires it after the third finishes, and
                        // cases added meanwhile push it later.
                        runCompleted = _Messages.Count == 0;

                        if (runCompleted)
                            IsRunning = false;
                    }

                    if (runCompleted)
                    {
                        Events.OnTestRunCompleted(this);
                    }
                }

                Thread.Sleep(200);
            }
        }

        private void ExecuteTestCase(TestCase TestCase)
        {
            Events.OnTestCaseStarted(this, new TestCaseStartedEventArgs(TestCase));

            Exception error = null;
            bool aborted;

            try
            {
                lock (_SyncRoot)
                {
                    // Each test gets a domain named after a fresh GUID, so domain names do not
                    // repeat between tests.
                    _Domain = CreateSeparateDomain ? AppDomain.CreateDomain(Guid.NewGuid().ToString()) : AppDomain.CurrentDomain;
                }

                var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
                // The wrapper is created inside the test's domain and used through a proxy. It is
                // stored in _TestCaseWrapper only after Init and SetTraceListener, so Abort
                // reaches only a fully set-up wrapper.
                var wrapper = (IsolatedTestCaseWrapper) _Domain.CreateInstanceAndUnwrap(assemblyName, typeof(IsolatedTestCaseWrapper).FullName);

                wrapper.Init(TestCase, TestConfig);
                wrapper.SetTraceListener(Events);

                lock (_SyncRoot)
                {
                    _TestCaseWrapper = wrapper;
                }

                _TestCaseWrapper.Run();
            }
            catch (TargetInvocationException error1)
            {
                // Exceptions thrown through reflection arrive wrapped, so the inner exception is
                // reported as the test's own error.
                error = error1.InnerException;
            }
            catch (Exception error1)
            {
                error = error1;
            }

            lock (_SyncRoot)
            {
                aborted = IsAborted;

                if (_TestCaseWrapper != null)
                {
                    _TestCaseWrapper.Cleanup();
                    _TestCaseWrapper = null;
                }

                if (_Domain != null)
                {
                    if (CreateSeparateDomain)
                    {
                        var domainName = _Domain.FriendlyName;

                        try
                        {
                            // Unload failures are traced and swallowed, so the worker thread keeps
                            // processing the queue.
                            AppDomain.Unload(_Domain);
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.TraceInformation("Application domain '{0}' was unloaded with error: {1}", domainName, ex.ToString());
                        }
                    }

                    _Domain = null;
                }
            }

            // An aborted test is reported with IsAborted set and Error null, whatever was thrown.
            TestCaseCompletedEventArgs args = error == null
                                              ? new TestCaseCompletedEventArgs(TestCase, null, aborted)
                                              : new TestCaseCompletedEventArgs(TestCase, aborted ? null : error, aborted);

            Events.OnTestCaseCompleted(this, args);
        }

        public void Run(IEnumerable<TestCase> TestCases)
        {
            lock (_SyncRoot)
            {
                IsAborted = false;

                // The |= keeps IsRunning true when a run is already under way and leaves it unset
                // for an empty list.
                IsRunning |= TestCases.Any();

                foreach (TestCase testMethod in TestCases)
                    _Messages.AddLast(new ThreadMessage(ThreadMessage.Type.ExecuteTestCase, testMethod));
            }
        }

        public void Stop()
        {
            if (IsRunning)
                Abort();

            // AddFirst puts Stop ahead of anything queued. Join then waits for the worker to exit,
            // except when Stop is called on the worker itself, where joining would never return.
            lock (_SyncRoot)
                _Messages.AddFirst(new ThreadMessage(ThreadMessage.Type.Stop));

            if (_Thread != Thread.CurrentThread)
                _Thread.Join();
        }

        private TestCaseRunnerEvents Events { get; set; }

        public ITestConfig TestConfig { get; set; }
        public bool IsRunning { get; set; }
        public bool IsAborted { get; set; }
        private bool CreateSeparateDomain { get; set; }
    }
}
