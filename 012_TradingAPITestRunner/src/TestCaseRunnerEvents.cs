/*
 * Event argument types for test progress. One names the test case that started, one carries a
 * finished test case with its error and abort flag, and one carries a text message for a test
 * case.
 */
using System;
using System.Diagnostics;

namespace TradingAPITestRunner
{
    [DebuggerDisplay("{TestCase.DisplayName}")]
    public class TestCaseStartedEventArgs : EventArgs
    {
        public TestCaseStartedEventArgs(TestCase TestCase)
        {
            this.TestCase = TestCase;
        }

        public TestCase TestCase { get; private set; }
    }

    [DebuggerDisplay("{TestCase.DisplayName}, Error: {Error}, Aborted: {IsAborted}")]
    public class TestCaseCompletedEventArgs : EventArgs
    {
        public TestCaseCompletedEventArgs(TestCase TestCase, Exception Error)
        {
            this.Error = Error;
            this.TestCase = TestCase;
        }

        /// <summary>
        /// The two-argument constructor leaves IsAborted false.
        /// </summary>
        public TestCaseCompletedEventArgs(TestCase TestCase, Exception Error, bool Aborted) : this(TestCase, Error)
        {
            IsAborted = Aborted;
        }

        public TestCase TestCase { get; private set; }
        public Exception Error { get; private set; }
        public bool IsAborted { get; private set; }
    }

    [Serializable]
    [DebuggerDisplay("{TestCase.DisplayName}: {Message}")]
    public class TestCaseMessageEventArgs : EventArgs
    {
        public TestCaseMessageEventArgs(TestCase TestCase, string Message)
        {
            this.TestCase = TestCase;
            this.Message = Message;
        }

        public TestCase TestCase { get; private set; }
        /// <summary>
        /// Message has a public setter, unlike the other properties, so it can be changed after
        /// construction.
        /// </summary>
        public string Message { get; set; }
    }
}
