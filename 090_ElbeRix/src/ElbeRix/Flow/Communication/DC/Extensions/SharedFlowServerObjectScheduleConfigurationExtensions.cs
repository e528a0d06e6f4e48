/*
 * Derives timing facts from a schedule configuration: its start and end instants, whether it
 * repeats, its repeat length, and when it next fires. StartUtc and EndUtc prefer the
 * time-zone-aware values, and NextStart builds on StartUtc and RepeatTimeSpan. Repeat intervals
 * are text of the form "<count> <unit>".
 */
using System;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedFlowServerObjectScheduleConfigurationExtensions
    {
        /// <summary>
        /// A schedule is upcoming only when it is enabled and not past its end. In addition, its
        /// start must lie ahead or it must repeat.
        /// </summary>
        public static bool IsUpcoming(this SharedFlowServerObjectScheduleConfiguration sc)
        {
            if (!sc.Enable)
                return false;

            if (sc.HasEnd && sc.EndUtc() <= DateTime.Now)
                return false;

            return sc.StartUtc() >= DateTimeOffset.Now || sc.IsRepeating();
        }

        /// <summary>
        /// Uses StartTz when it is set; otherwise Start is converted to UTC and wrapped.
        /// </summary>
        public static DateTimeOffset StartUtc(this SharedFlowServerObjectScheduleConfiguration sc)
        {
            return sc.StartTz ?? new DateTimeOffset(sc.Start.ToUniversalTime());
        }
        public static DateTimeOffset EndUtc(this SharedFlowServerObjectScheduleConfiguration sc)
        {
            return sc.EndTz ?? new DateTimeOffset(sc.End.ToUniversalTime());
        }

        /// <summary>
        /// Requires exactly two space-separated tokens with an integer first, such as "15 Minutes".
        /// The unit token is not checked here.
        /// </summary>
        public static bool IsRepeating(this SharedFlowServerObjectScheduleConfiguration sc)
        {
            if (string.IsNullOrWhiteSpace(sc.RepeatInterval))
                return false;

            var tokens = sc.RepeatInterval.Split(' ');
            if (tokens.Length != 2)
                return false;
            return int.TryParse(tokens[0], out int _);
        }

        public static TimeSpan RepeatTimeSpan(this SharedFlowServerObjectScheduleConfiguration sc)
        {
            // The whole string is lower-cased and trailing 's' characters are trimmed. For
            // example, "2 Hours" becomes "2 hour", which maps to two hours.
            var tokens = sc.RepeatInterval.ToLower().TrimEnd('s').Split(' ');
            var value = -1;
            if (tokens.Length != 2 || !int.TryParse(tokens[0], out value))
            {
                throw new ArgumentException("Cannot adjust start time if no repeat interval is given.");
            }

            switch (tokens[1].ToLower()) //Seconds|Minutes|Hours|Days
            {
                case "second":
                    return TimeSpan.FromSeconds(value);
                case "minute":
                    return TimeSpan.FromMinutes(value);
                case "hour":
                    return TimeSpan.FromHours(value);
                case "day":
                    return TimeSpan.FromDays(value);
                default:
                    throw new NotSupportedException($"Invalid repeat interval unit, {tokens[1]}.");
            }
        }

        /// <summary>
        /// When the start lies ahead of now, the start itself is returned. Otherwise the start is
        /// advanced by the fewest whole intervals that land after now. Example: a start at 10:00
        /// with a 15-minute interval and now at 10:20 gives 1200/900 = 1.33, rounded up to 2, so
        /// the result is 10:30.
        /// </summary>
        public static DateTimeOffset NextStart(this SharedFlowServerObjectScheduleConfiguration sc, DateTimeOffset now = default(DateTimeOffset))
        {
            if (now == default(DateTimeOffset))
                now = DateTimeOffset.Now;

            var utc = sc.StartUtc();
            if (utc > now)
                return utc;

            var timeSpan = sc.RepeatTimeSpan();
            DateTimeOffset utc2 = utc;
            utc2 = utc2.AddSeconds(timeSpan.TotalSeconds * (int)Math.Ceiling((now - utc2).TotalSeconds / timeSpan.TotalSeconds));
            // An exact hit, such as now at 10:30 in the example above, moves on one more interval
            // to 10:45.
            if (utc2 <= now)
                utc2 += timeSpan;
            // When the next occurrence would fall after the end, the original start is returned
            // instead.
            if (sc.HasEnd && sc.EndUtc() < utc2)
                return utc;

            return utc2;
        }
    }
}
