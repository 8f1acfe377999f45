/*
 * Holds one event log entry as managed values and copies each native null-terminated string into a
 * managed string.
 */
using MiroZa.quaviRel.Trading;
using EventLogVerbosity = Trading.EventLog.Verbosity;

namespace Trading
{
    internal class TemporaryEventLogSinkEntry
    {
        public unsafe TemporaryEventLogSinkEntry(EventLogVerbosity verbosity, ushort* bstrFunction, ushort* bstrCategory, ushort* bstrMessage)
        {
            Verbosity = verbosity;
            // A null pointer gives a null field, not an empty string.
            Function = bstrFunction == null ? null : new string((char*)bstrFunction);
            Category = bstrCategory == null ? null : new string((char*)bstrCategory);
            Message = bstrMessage == null ? null : new string((char*)bstrMessage);
        }

        public EventLogVerbosity Verbosity;

        public string Function;
        public string Category;
        public string Message;
    }
}
