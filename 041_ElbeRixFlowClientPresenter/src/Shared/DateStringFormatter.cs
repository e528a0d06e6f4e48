using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared;

public class DateStringFormatter
{
    private readonly SingleTranslationResolver<IDateTimeStrings> _translationResolver;
    private readonly TimeProvider _timeProvider;

    public DateStringFormatter(SingleTranslationResolver<IDateTimeStrings> translationResolver, TimeProvider timeProvider)
    {
        _translationResolver = translationResolver;
        _timeProvider = timeProvider;
    }
    
    /// <summary>
    /// Converts the provided date to a friendly relative or verbose date string
    /// </summary>
    /// <param name="date">The date being formatted.</param>
    /// <param name="friendlyCutoffDays">The number of days away from now before being presented with more than just the friendly day string.
    /// For example with a value of 5 the friendly format is used when the date is between -5 and +5 days,
    /// but if the date is -7 or +7 days away then more the verbose date is displayed.</param>
    /// <returns>Friendly offset day string, e.g. Today, or Yesterday, or the verbose date for example Mon 8 Jun</returns>
    public string ToFriendlyMonthAndDateString(DateTimeOffset date, int friendlyCutoffDays = 1)
    {
        // Compares calendar dates in the local time, so 23:59 yesterday and 00:01 today differ by
        // one day regardless of hours.
        var dayOffset = CalculateDifferenceInDateDays(_timeProvider.GetLocalNow(), date);
        // The cutoff is inclusive: with a cutoff of 1, offsets -1, 0 and +1 stay friendly.
        if (Math.Abs(dayOffset) > friendlyCutoffDays)
        {
            return date.ToMonthAndDateString();
        }

        return ToFriendlyDayString(dayOffset);
    }
    
    /// <summary>
    /// Converts the provided date to a friendly relative or verbose short date string
    /// </summary>
    /// <param name="date">The date being formatted.</param>
    /// <param name="friendlyCutoffDays">The number of days away from now before being presented with more than just the friendly day string.
    /// For example with a value of 5 the friendly format is used when the date is between -5 and +5 days,
    /// but if the date is -7 or +7 days away then more the verbose date is displayed.</param>
    /// <returns>Friendly offset day string, e.g. Today, or Yesterday, or the verbose date for example 08.06.24</returns>
    public string ToFriendlyShortDateString(DateTimeOffset date, int friendlyCutoffDays = 4)
    {
        var dayOffset = CalculateDifferenceInDateDays(_timeProvider.GetLocalNow(), date);
        if (Math.Abs(dayOffset) > friendlyCutoffDays)
        {
            return date.ToShortDateString();
        }

        return ToFriendlyDayString(dayOffset);
    }

    private static int CalculateDifferenceInDateDays(DateTimeOffset fromDate, DateTimeOffset toDate)
    {
        // Time of day is dropped so partial days never round; the result is whole calendar days.
        var fromDay = fromDate.Date;
        var toDay = toDate.ToOffset(fromDate.Offset).Date;

        var difference = toDay - fromDay;
        return difference.Days;
    }
    
    private string ToFriendlyDayString(int dayOffset)
    {
        string friendlyString;
        switch (dayOffset)
        {
            case -1: // Yesterday
                friendlyString = _translationResolver.Strings.Yesterday;
                break;
            case 0: // Today
                friendlyString = _translationResolver.Strings.Today;
                break;
            // Past dates beyond yesterday show a count, e.g. an offset of -3 formats DaysAgo with
            // 3.
            case < 0:
                friendlyString = string.Format(_translationResolver.Strings.DaysAgo, -dayOffset);
                break;
            // Any positive offset lands here and gets the same fixed text, whatever the day count.
            default:
                friendlyString = "Future***";
                break;
        }
        return friendlyString;
    }
}
