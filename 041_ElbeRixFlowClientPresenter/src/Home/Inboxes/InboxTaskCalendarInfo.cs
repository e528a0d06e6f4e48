/*
 * Summarises which calendar days hold inbox tasks. Calculate collects the distinct dates and the
 * earliest and latest day from a task list. The instance answers per-day lookups and can compare
 * itself with another calendar info.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes
{
    internal class InboxTaskCalendarInfo : ITaskCalendarInfo
    {
        public static InboxTaskCalendarInfo Calculate(List<InboxTask> tasks)
        {
            var dates = new HashSet<DateTime>(tasks.Select(t => t.TimeStamp.Date).Distinct());
            // With no tasks, both bounds fall back to the current local time, which is not
            // truncated to a date.
            var minDate = tasks.Any() ? tasks.Min(t => t.TimeStamp.Date) : DateTime.Now;
            var maxDate = tasks.Any() ? tasks.Max(t => t.TimeStamp.Date) : DateTime.Now;
            return new InboxTaskCalendarInfo(minDate, maxDate, dates);
        }

        private readonly HashSet<DateTime> _dates;

        private InboxTaskCalendarInfo(DateTime minDate, DateTime maxDate, HashSet<DateTime> datesWithContents)
        {
            MinDate = minDate;
            MaxDate = maxDate;
            _dates = datesWithContents;
        }

        public DateTime MinDate { get; }

        public DateTime MaxDate { get; }

        public IEnumerable<DateTime> DatesWithContents => _dates;

        public bool HasContentOnDate(DateTime date)
        {
            // The argument is truncated to its date, so any time of day on a listed day matches.
            return _dates.Contains(date.Date);
        }

        /// <summary>
        /// Equivalent only when both bounds match and both hold exactly the same set of dates.
        /// </summary>
        public bool IsEquivalentTo(ITaskCalendarInfo other) =>
            other is InboxTaskCalendarInfo info && info.MinDate == MinDate && info.MaxDate == MaxDate && _dates.SetEquals(info._dates);
    }
}
