/*
 * Extension methods that convert Unix timestamps in milliseconds to DateTimeOffset and back.
 */
using System;

namespace SeldaLor.Utilities
{
    internal static class DateTimeHelper
    {
        public static DateTimeOffset ToDateTimeOffset(this long ts) => DateTimeOffset.FromUnixTimeMilliseconds(ts);

        public static long ToUnixTimestamp(this DateTimeOffset datetime) => datetime.ToUnixTimeMilliseconds();
    }
}
