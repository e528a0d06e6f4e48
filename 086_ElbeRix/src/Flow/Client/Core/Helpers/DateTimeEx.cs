/*
 * Turns a DateTime into short English relative text, measured against the local clock at call
 * time: a day-and-time label, a day label, or an elapsed-time label.
 */
using System;

namespace ElbeRix.Flow.Client.Core.Helpers
{
  internal static class DateTimeEx
  {
    public static string ToHumaRelativeDayAndTimeString(this DateTime dt)
    {
      DateTime now = DateTime.Now;
      // Only today or yesterday within the same calendar year get "today at" or "yesterday at"
      // plus the short time; any other date, including the last day of the previous year, uses the
      // full default format.
      if (dt.Year == now.Year && (dt.DayOfYear == now.DayOfYear || dt.DayOfYear == now.DayOfYear - 1))
      {
        return String.Format("{0} at {1}", dt.ToHumanRelativeDayString(), dt.ToShortTimeString());
      }
      else
        return dt.ToString();
    }

    public static string ToHumanRelativeDayString(this DateTime dt)
    {
      DateTime now = DateTime.Now;
      if (dt.Year == now.Year)
      {
        if (dt.DayOfYear == now.DayOfYear)
          return "today";
        else if (dt.DayOfYear == now.DayOfYear - 1)
          return "yesterday";
        else
        {
          int dt_ago = now.DayOfYear - dt.DayOfYear;
          if (dt_ago <= 4)
            return dt_ago.ToString() + " days ago";
        }
      }

      return dt.ToString("d");
    }

    public static string ToHumanRelativeTimeString(this DateTime dt)
    {
      DateTime now = DateTime.Now;
      TimeSpan delta = new TimeSpan(now.Ticks - dt.Ticks);
      double totalSeconds = Math.Abs(delta.TotalSeconds);

      if (delta.TotalSeconds < 0)
        return "not yet";

      if (totalSeconds < 60)
        return delta.Seconds == 1 ? "one second ago" : delta.Seconds + " s ago";

      if (totalSeconds < 120)
        return "a minute ago";

      // From 45 minutes (2700 s) up to 90 minutes the text reads "an hour ago": 44 minutes gives
      // "44 minutes ago", while 50 minutes gives "an hour ago".
      if (totalSeconds < 2700)
        return delta.Minutes + " minutes ago";

      if (totalSeconds < 5400)
        return "an hour ago";

      if (totalSeconds < 86400)
        return delta.Hours + " hours ago";

      if (totalSeconds < 172800)
        return "yesterday";

      if (totalSeconds < 2592000)
        return delta.Days + " days ago";

      if (totalSeconds < 31104000)
      {
        // Uses thirty-day months: 100 days gives floor(100/30) = 3, shown as "3 months ago"; this
        // branch ends at 360 days (31104000 s).
        int months = Convert.ToInt32(Math.Floor((double)delta.Days / 30));
        return months <= 1 ? "one month ago" : months + " months ago";
      }

      int years = Convert.ToInt32(Math.Floor((double)delta.Days / 365));
      return years <= 1 ? "one year ago" : years + " years ago";
    }

  }
}
