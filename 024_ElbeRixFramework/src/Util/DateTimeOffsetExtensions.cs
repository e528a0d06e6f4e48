/*
 * Extension members format a DateTimeOffset with standard format strings, defaulting to the
 * current UI culture rather than the current culture; ToIsoString always uses the invariant
 * round-trip format.
 */
using System.Globalization;

namespace ElbeRix.Framework.Util;

public static class DateTimeOffsetExtensions
{
    extension(DateTimeOffset date)
    {
        // "M" yields month and day, e.g. "June 15" under en-US.
        public string ToMonthAndDateString(IFormatProvider? culture = null) =>
            date.ToString("M", culture ?? CultureInfo.CurrentUICulture);

        public string ToHoursAndMinutesString(IFormatProvider? culture = null) =>
            date.ToString("t", culture ?? CultureInfo.CurrentUICulture);

        public string ToShortDateString(IFormatProvider? culture = null) =>
            date.ToString("d", culture ?? CultureInfo.CurrentUICulture);

        public string ToShortDateAndTimeString(IFormatProvider? culture = null) =>
            date.ToString("g", culture ?? CultureInfo.CurrentUICulture);

        public string ToIsoString() =>
            date.ToString("O", CultureInfo.InvariantCulture);
    }
}
