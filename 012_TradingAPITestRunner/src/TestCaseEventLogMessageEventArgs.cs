/*
 * Event arguments for an event log message about a test case; both values pass unchanged to
 * TestCaseMessageEventArgs.
 */
namespace TradingAPITestRunner
{
	using System;
	using System.Diagnostics;

	[Serializable]
	#region Debugger
	[DebuggerDisplay("{TestCase.DisplayName}: {Message}")]
	#endregion Debugger
	public class TestCaseEventLogMessageEventArgs : TestCaseMessageEventArgs
	{
		public TestCaseEventLogMessageEventArgs(TestCase TestCase, string Message)
			: base(TestCase, Message)
		{
		}
	}
}
