/*
 * Polling helpers that test a predicate repeatedly and run a wait action between checks. They stop
 * when the predicate holds, or throw WaitConditionFailedException once a millisecond timeout
 * expires.
 */
using System;
using System.Threading;
using System.Diagnostics;

namespace TradingAPITestRunner
{
    class Utils
    {
        public static void Ensure(Func<bool> predicate, string Description)
        {
            // Fixed 10-second budget, checked every 250 ms.
            WaitCondition(10000, predicate, 250, Description);
        }
        public static void WaitCondition(int timeout, Func<bool> predicate, string Description)
        {
            WaitCondition(timeout, predicate, 250, Description);
        }

        public static void WaitCondition(int timeout, Func<bool> predicate, int period, string Description)
        {
            WaitCondition(timeout, predicate, () => Thread.Sleep(period), Description);
        }

        public static void WaitCondition(int timeout, Func<bool> predicate, Action action, string Description)
        {
            if (timeout < 0)
                throw new ArgumentException(string.Format("Invalid timeout value: {0}", timeout), "timeout");

            if (predicate == null)
                throw new ArgumentNullException("predicate");

            action = action ?? (() => Thread.Sleep(250));

            var stopwatch = Stopwatch.StartNew();

            // Stopping the stopwatch marks success and ends the loop, though the action still runs
            // once more after it. With a timeout of 0 the body never runs, and the call throws
            // without evaluating the predicate.
            while (stopwatch.IsRunning && stopwatch.ElapsedMilliseconds < timeout)
            {
                if (predicate())
                    stopwatch.Stop();
                action();
            }

            if (stopwatch.IsRunning)
                throw new WaitConditionFailedException(Description);
        }
    }
}
