/*
 * Declares two matching contracts for test-run notifications: one exposes case started, message,
 * event-log, completed and run-completed as events, the other as handler methods taking a sender.
 */
using System;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using ManagedPluginHost;
using IPluginHost = MiroZa.quaviRel.Trading.IPluginHost;
using TradingAPITestRunner.Tests;

namespace TradingAPITestRunner
{
    public interface ITestControllerEvents
    {
        event Action< TestCaseStartedEventArgs > TestCaseStarted;
        event Action< TestCaseMessageEventArgs > TestCaseMessage;
        event Action< TestCaseEventLogMessageEventArgs > EventLogMessage;
        event Action< TestCaseCompletedEventArgs > TestCaseCompleted;
        /// <summary>
        /// Takes no arguments, unlike the per-case events, because it marks the end of the whole
        /// run.
        /// </summary>
        event Action TestRunCompleted;
    }

    /// <summary>
    /// Has no access modifier, so it is internal to this assembly.
    /// </summary>
    interface TestCaseRunnerEvents
    {
        void OnTestCaseStarted(object sender, TestCaseStartedEventArgs e);
        void OnTestCaseMessage(object sender, TestCaseMessageEventArgs e);
        void OnTestCaseCompleted(object sender, TestCaseCompletedEventArgs e);
        void OnTestRunCompleted(object sender);
        void OnEventLogMessage(object sender, TestCaseEventLogMessageEventArgs e);
    }
}
