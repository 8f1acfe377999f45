/*
 * Runs one test case on its own thread and passes the test's trace output and event-log messages
 * back to the runner through TestCaseRunnerEvents. As a MarshalByRefObject it can be called across
 * an AppDomain boundary. Calls go in this order: Init, then optionally SetTraceListener once, then
 * Run, and finally Cleanup. Run blocks until the worker thread ends and rethrows any failure the
 * worker caught. An UnexpectedError from the test aborts that thread through Abort.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using ManagedPluginHost;

namespace TradingAPITestRunner
{
    /// <summary>
    /// Tracks and logs the result of a given test case, and isolates it from the test runner code.
    /// </summary>
    class IsolatedTestCaseWrapper : MarshalByRefObject
    {
        TestCase m_TestCase;
        ITestConfig m_TestConfig;

        /// <summary>
        /// Written by the worker thread and read by Run only after Join, so the read sees the
        /// finished result.
        /// </summary>
        Exception m_Error;
        TraceListenerImpl m_Listener;

        public void Init(TestCase TestCase, ITestConfig TestConfig)
        {
            m_TestCase = TestCase;
            m_TestConfig = TestConfig;
        }

        public void Cleanup()
        {
            if (m_Listener != null)
            {
                // Trace.Listeners is shared by the whole AppDomain, so the listener must be
                // removed here or it would keep forwarding later traces tagged with this test
                // case.
                Trace.Listeners.Remove(m_Listener);
                m_Listener = null;
            }

            m_TestCase.Cleanup();
        }

        // Start propagating test case log messages
        public void SetTraceListener(TestCaseRunnerEvents Value)
        {
            if (Value == null)
            {
                throw new ArgumentNullException();
            }

            if (m_Listener != null)
            {
                throw new InvalidOperationException("Can be set only once.");
            }

            m_Listener = new TraceListenerImpl(m_TestCase, Value);
            Trace.Listeners.Add(m_Listener);
        }

        Thread Thread { get; set; } // created by Run()

        public void Run()
        {
            // Starts CallWrapper on a new thread and waits for it, so Run returns only when the
            // test has finished or been aborted.
            Thread = new Thread(CallWrapper);
            Thread.Start();
            Thread.Join();

            if(m_Error != null)
            {
                // The test's exception is wrapped, so the caller receives the original as
                // InnerException.
                throw new TargetInvocationException(m_Error);
            }
        }

        public void Abort()
        {
            if(Thread != null)
            {
                try
                {
                    // If this runs on the worker thread itself (from OnUnexpectedError), the abort
                    // surfaces as a ThreadAbortException. CallWrapper absorbs it, so Run returns
                    // without an error.
                    Thread.Abort();
                }
                catch(ThreadAbortException)
                {
                }
                catch(Exception e)
                {
                    Trace.TraceInformation("Call to Thread.Abort() failed with error: {0}", e.ToString());
                }
            }
        }

        void CallWrapper()
        {
            try
            {
                // Settings from test case creator
                m_TestCase.SetConfig(m_TestConfig);

                // Handlers are removed in finally so the test case holds no reference to this
                // wrapper after the run.
                m_TestCase.UnexpectedError += OnUnexpectedError;
                m_TestCase.EventLogMessage += OnEventLogMessage;
                m_TestCase.Execute();
            }
            catch(ThreadAbortException)
            {
            }
            catch(Exception e)
            {
                m_Error = e;
            }
            finally
            {
                m_TestCase.UnexpectedError -= OnUnexpectedError;
                m_TestCase.EventLogMessage -= OnEventLogMessage;
            }
        }

        void OnEventLogMessage(string message)
        {
            // Messages are dropped until SetTraceListener has been called.
            if (m_Listener != null)
            {
                m_Listener.Events.OnEventLogMessage(this, new TestCaseEventLogMessageEventArgs(m_TestCase, message));
            }
        }

        void OnUnexpectedError(UnexpectedException unexpectedException)
        {
            Abort();
        }
    }

    class TraceListenerImpl : TraceListener
    {
        readonly TestCase m_testCase;
        readonly TestCaseRunnerEvents m_events;

        public TraceListenerImpl(TestCase TestCase, TestCaseRunnerEvents Events)
        {
            m_testCase = TestCase;
            m_events = Events;
        }

        /// <summary>
        /// Only WriteLine is forwarded, so the header that Trace.TraceInformation writes through
        /// Write is dropped, while its message still reaches the events.
        /// </summary>
        public override void Write(string message)
        {
            // discard
        }

        public override void WriteLine(string message)
        {
            m_events.OnTestCaseMessage(this, new TestCaseMessageEventArgs(m_testCase, message));
        }

        public TestCaseRunnerEvents Events { get { return m_events; } }
    }
}
