/*
 * Derives time-picker formats from the current UI culture's short time pattern. The pattern is
 * widened so that hours and minutes take two digits. That result drives the AM/PM check, the
 * formatter and the MudBlazor mask. The mask also resizes its AM/PM part to fit the longer
 * designator. The properties are recomputed on each read, so they follow the culture in effect at
 * that moment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MudBlazor;

namespace ElbeRix.Flow.Client.SharedWebComponents.Helpers.TimeFormat
{
    public class TimePickerFormatHelper
    {
        public static IMask GetMudBlazorMask()
        {
            return new PatternMask(MaskPattern)
            {
                MaskChars = new[] { MaskChar.Digit(IsAmPm ? 'h' : 'H'), MaskChar.Digit('m'), MaskChar.Letter('t') },
            };
        }

        public static string TimeFormat => ConvertToDoubleDigitMask(CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern);

        public static bool IsAmPm => TimeFormat.Contains('t');

        public static DoubleDigitTimeFormatter DoubleDigitFormatter => new DoubleDigitTimeFormatter(TimeFormat, CultureInfo.CurrentUICulture.DateTimeFormat.AMDesignator, CultureInfo.CurrentUICulture.DateTimeFormat.PMDesignator);

        private static string ConvertToDoubleDigitMask(string mask)
        {
            // Any 'H' means a 24-hour pattern; otherwise 'h' is doubled, e.g. "h:mm tt" becomes
            // "hh:mm tt".
            var hourChar = (mask.Contains('H')) ? 'H': 'h';

            if (mask.Count(x => x == hourChar) == 1)
            {
                mask = mask.Insert(mask.IndexOf(hourChar), hourChar.ToString());
            }
            if (mask.Count(x => x == 'm') == 1)
            {
                mask = mask.Insert(mask.IndexOf('m'), "m");
            }

            return mask;
        }

        private static string MaskPattern => CreateMaskPattern(TimeFormat, CultureInfo.CurrentUICulture.DateTimeFormat.AMDesignator, CultureInfo.CurrentUICulture.DateTimeFormat.PMDesignator);

        private static string CreateMaskPattern(string mask, string am, string pm)
        {
            // For "hh:mm tt" with "AM"/"PM", two 't's match length 2, so the mask is returned with
            // only the separator swapped.
            var replacedMask = mask.Replace(":", CultureInfo.CurrentUICulture.DateTimeFormat.TimeSeparator);
            var amPmCount = replacedMask.Count(x => x == 't');

            if (amPmCount == 0)
            {
                return replacedMask;
            }

            var amPmMaxLength = Math.Max(am.Length, pm.Length);

            if (amPmCount == amPmMaxLength)
            { 
                return replacedMask;
            }

            if (amPmMaxLength <= amPmCount)
            {
                // Only reached when there are more 't's than designator letters; the surplus is
                // removed starting at the first 't'.
                return replacedMask.Remove(replacedMask.IndexOf('t'), amPmCount - amPmMaxLength);
            }
            // Pads with 't's before the first one, e.g. a single "t" with "AM"/"PM" becomes "tt".
            return replacedMask.Insert(replacedMask.IndexOf('t'), new string('t', (amPmMaxLength - amPmCount)));
        }
    }
}
