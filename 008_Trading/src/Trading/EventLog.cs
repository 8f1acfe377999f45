/*
 * Routes log entries to one replaceable sink: SetEventLogSink stores it, and WriteLine formats the
 * message and forwards it with its verbosity, function and category only while a sink is set,
 * skipping formatting otherwise.
 */
using System;

namespace Trading
{
    /// <summary>
    /// Receives the entries written to <see cref="EventLog"/>.
    /// </summary>
    public interface IEventLogSink
    {
        void Write(EventLog.Verbosity verbosity, string function, string category, string message);
    }

    public partial class EventLog
    {
        public static void SetEventLogSink(IEventLogSink sink)
        {
            SetEventLogSinkInternal(sink);
        }

        public static void WriteLine(Verbosity verbosity, SourceInformation sourceInformation, String format, params object[] arguments)
        {
            // Copying the field to a local keeps the null check and the call on the same sink
            // object.
            IEventLogSink sink = s_eventLogSink;
            if (sink != null)
                sink.Write(verbosity, sourceInformation.Function, sourceInformation.Category.Value, string.Format(format, arguments));
        }
    }
}
