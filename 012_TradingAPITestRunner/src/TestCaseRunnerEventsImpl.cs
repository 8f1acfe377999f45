/*
 * Receives runner callbacks and re-raises them as events. It derives from MarshalByRefObject so
 * another application domain can call it by reference. InvokeSynchronized checks each subscriber's
 * handler target. If the target implements ISynchronizeInvoke, as a Windows Forms control does,
 * the call is posted with BeginInvoke to that object's thread and not awaited. Otherwise the
 * handler runs at once on the calling thread.
 */
using System;
using System.ComponentModel;
using System.Runtime.Remoting;

namespace TradingAPITestRunner
{
    internal class TestCaseRunnerEventsImpl : MarshalByRefObject, TestCaseRunnerEvents, ITestControllerEvents
    {
        private static void InvokeSynchronized(Delegate Event, params object[] Args)
        {
            // With no subscribers the event field is null and nothing is raised.
            if (Event == null)
                return;

            foreach (var listener in Event.GetInvocationList())
            {
                var synchronizeInvoke = listener.Target as ISynchronizeInvoke;

                if (synchronizeInvoke == null)
                {
                    // DynamicInvoke wraps a handler's exception in TargetInvocationException,
                    // which leaves this loop, so later listeners are skipped.
                    listener.DynamicInvoke(Args);
                }
                else
                {
                    synchronizeInvoke.BeginInvoke(listener, Args);
                }
            }
        }

        public event Action<TestCaseStartedEventArgs> TestCaseStarted;

        public void OnTestCaseStarted(object sender, TestCaseStartedEventArgs e)
        {
            InvokeSynchronized(TestCaseStarted, e);
        }

        public event Action<TestCaseCompletedEventArgs> TestCaseCompleted;

        public void OnTestCaseCompleted(object sender, TestCaseCompletedEventArgs e)
        {
            InvokeSynchronized(TestCaseCompleted, e);
        }

        public event Action<TestCaseMessageEventArgs> TestCaseMessage;

        public void OnTestCaseMessage(object sender, TestCaseMessageEventArgs e)
        {
            InvokeSynchronized(TestCaseMessage, e);
        }

        public event Action TestRunCompleted;

        public void OnTestRunCompleted(object sender)
        {
            InvokeSynchronized(TestRunCompleted);
        }

        public event Action<TestCaseEventLogMessageEventArgs> EventLogMessage;

        public void OnEventLogMessage(object sender, TestCaseEventLogMessageEventArgs e)
        {
            InvokeSynchronized(EventLogMessage, e);
        }
    }
}
