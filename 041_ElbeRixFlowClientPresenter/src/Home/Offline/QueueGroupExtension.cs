/*
 * Builds a queue group's date text. When the group has items, it gives a relative range from the
 * earliest to the latest item timestamp. When it has none, it falls back to a relative day and
 * time for the group's last modified date.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared;
using System;
using System.Globalization;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public static class QueueGroupExtension
    {
        public static string DateRangeText(this IOfflineViewQuerist querist, DateTime now, string id, 
            IDateTimeStrings dateTimeStrings, CultureInfo culture)
        {
            var timestamps = querist.AllTimestamps(id).ToList();
            
            return timestamps.MinOrNone().Select(min => 
                    min.ToRelativeRangeString(timestamps.Max(), now, dateTimeStrings, culture)).
                Otherwise(() => querist.LastModifiedDateOfQueueGroup(id).
                    ToRelativeDayAndTimeString(now, dateTimeStrings, culture));
        }
    }
}
