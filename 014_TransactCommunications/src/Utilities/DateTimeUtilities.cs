/*
 * Converts a DateTime to whole Unix seconds against a fixed UTC epoch.
 */
using System;

namespace Transact.Utilities.DateandTime
{
    public static class DateTimeUtilities
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole seconds since 1970-01-01 UTC.
        /// </summary>
        public static int ToUnixUtcTime(DateTime utcTime)
        {
            // Subtraction ignores Kind, and the cast truncates: 90.7 seconds gives 90.
            return (int)(utcTime - UnixEpoch).TotalSeconds;
        }
    }
}
