/*
 * Value type that describes one spread leg as a root plus expiration year, month, day and week
 * numbers. All are plain settable ints with no range checks.
 */
using System.Diagnostics;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals;
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading
{
    [DebuggerDisplay("{Root}, {ExpirationYear}-{ExpirationMonth}-{ExpirationDay}")]
    public struct SpreadLeg
    {
        public string Root { get; set; }
        public int ExpirationDay { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public int ExpirationWeek { get; set; }
    }
}
