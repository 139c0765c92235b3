/*
 * Time helpers working in UTC: the current UTC time, a difference that is positive when
 * timeToCompare is earlier, and invariant-culture parsing in which text without a zone is taken as
 * UTC.
 */
using System;
using System.Globalization;

namespace Tellera.GameFramework.FrameworkCalculators
{
    public static class TimeCalculator
    {
        public static TimeSpan Compare(DateTime timeNow, DateTime timeToCompare)
        {
            return timeNow - timeToCompare;
        }

        public static DateTime GetTimeNow()
        {
            return DateTime.UtcNow;
        }

        public static DateTime ParseTimeUtc(string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

    }
}
