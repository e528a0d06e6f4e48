/*
 * Formats dates as short relative labels (today, yesterday, a few days ago) and falls back to a
 * short date otherwise. The day-and-time and range helpers build on ToRelativeDayString and append
 * culture-specific short times.
 */
using System;
using System.Globalization;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public static class DateTimeExtensions
    {
        public static string ToRelativeDayString(this DateTime dt, IDateTimeStrings translations)
        {
            return ToRelativeDayString(dt, DateTime.Now, translations);
        }

        public static string ToRelativeDayString(this DateTime dt, DateTime referenceTime, IDateTimeStrings translations)
        {
            var now = referenceTime;
            var sameYear = dt.Year == now.Year;
            if (sameYear && dt.DayOfYear == now.DayOfYear)
                return translations.Today;
            if (sameYear && dt.DayOfYear == now.DayOfYear - 1)
                return translations.Yesterday;
            // Days are compared by day of year within the same year only, so dates in another
            // year, or later in the year than referenceTime, fall through to the plain date.
            // Differences of 0 and 1 were handled above, so this branch yields 2 to 4; for
            // example, referenceTime on day 100 and dt on day 97 gives "3 " plus DaysAgo.
            var dayDiff = now.DayOfYear - dt.DayOfYear;
            if (sameYear && dayDiff <= 4 && dayDiff >= 0)
                return $"{dayDiff} {translations.DaysAgo}";
            // Uses the current culture's short date pattern, not a passed-in culture.
            return dt.ToString("d");
        }

        public static string ToRelativeDayAndTimeString(this DateTime dt, IDateTimeStrings translations, CultureInfo culture)
        {
            return $"{ToRelativeDayString(dt, translations)}, {dt.ToString("t", culture)}";
        }

        public static string ToRelativeDayAndTimeString(this DateTime dt, DateTime referenceTime, IDateTimeStrings translations, CultureInfo culture)
        {
            return $"{ToRelativeDayString(dt, referenceTime, translations)}, {dt.ToString("t", culture)}";
        }

        public static string ToRelativeRangeString(this DateTime from, DateTime to, DateTime now, IDateTimeStrings translations, CultureInfo culture)
        {
            if (from.Date == to.Date && from.Hour == to.Hour && from.Minute == to.Minute)
                return $"{ToRelativeDayString(from, now, translations)} {from.ToString("t", culture)}";
            if (from.Date == to.Date)
                return $"{ToRelativeDayString(from, now, translations)} {from.ToString("t", culture)}-{to.ToString("t", culture)}";
            return $"{from.ToRelativeDayAndTimeString(translations, culture)} - {to.ToRelativeDayAndTimeString(translations, culture)}";
        }
    }
}
