/*
 * Turns inbox tasks into a display list that mixes tasks with category entries. GetTasks first
 * drops tasks whose title and description both miss the search text, or whose day differs from the
 * optional date. It then orders by sort mode. The starred and important modes put tasks with that
 * flag first and group on the flag with empty-text categories. The date modes group by calendar
 * day, labelled with relative day strings. Any other mode keeps input order and wraps each task
 * without categories.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes
{
    internal class InboxSorter
    {
        public InboxSorter(IDateTimeStrings dateTimeStrings)
        {
            DateTimeStrings = dateTimeStrings;
        }

        private IDateTimeStrings DateTimeStrings { get; }

        public IEnumerable<IEither<InboxTask, InboxCategory>> GetTasks(IEnumerable<InboxTask> tasks, InboxSortMode mode, string search, IMaybe<DateTime> forDate)
        {
            // Both filters are deferred LINQ and run only when the returned sequence is
            // enumerated.
            tasks = tasks
                .Where(t => MatchesSearch(t, search))
                .Where(t => MatchesDate(t, forDate));

            return GetOrderedTasks(tasks, mode);
        }

        private bool MatchesDate(InboxTask task, IMaybe<DateTime> dateTime)
        {
            // With no date every task passes. Otherwise only the day part is compared, so a task
            // at 14:30 matches a filter date of that same day at 00:00.
            return dateTime.Match(
                dt => task.TimeStamp.Date == dt.Date,
                () => true
            );
        }

        private bool MatchesSearch(string text, string search)
        {
            // A null or empty search matches anything, and a null or empty text never matches a
            // non-empty search. The comparison ignores case in the current culture, so "rep"
            // matches "Report".
            return string.IsNullOrEmpty(search)
                || !string.IsNullOrEmpty(text)
                && text.Contains(search, StringComparison.CurrentCultureIgnoreCase);
        }

        private bool MatchesSearch(InboxTask task, string search)
        {
            // A task is kept when either its title or its description contains the search.
            return MatchesSearch(task.Title, search) || MatchesSearch(task.Description, search);
        }

        private IEnumerable<IEither<InboxTask, InboxCategory>> GetOrderedTasksByDateAscending(IEnumerable<InboxTask> tasks)
        {
            return GetOrderedTasksByDate(tasks, items => items.OrderBy(t => t.TimeStamp));
        }

        private IEnumerable<IEither<InboxTask, InboxCategory>> GetOrderedTasksByDateDescending(IEnumerable<InboxTask> tasks)
        {
            return GetOrderedTasksByDate(tasks, items => items.OrderByDescending(t => t.TimeStamp));
        }

        private IEnumerable<IEither<InboxTask, InboxCategory>> GetOrderedTasksByDate(IEnumerable<InboxTask> tasks, Func<IEnumerable<InboxTask>, IOrderedEnumerable<InboxTask>> orderingFunc)
        {
            // The grouping key is the calendar day of each timestamp, and each category label is
            // that timestamp's relative day string.
            return orderingFunc
                .Invoke(tasks)
                .WithGroups(
                    t => t.TimeStamp.Date,
                    t => new InboxCategory(t.TimeStamp.ToRelativeDayString(DateTimeStrings)),
                    true
                   );
        }

        private IEnumerable<IEither<InboxTask, InboxCategory>> GetOrderedTasks(IEnumerable<InboxTask> tasks, Func<InboxTask, bool> pred)
        {
            // OrderByDescending on a bool puts true before false, so starred or important tasks
            // come first; the same predicate then serves as the group key.
            return tasks
                .OrderByDescending(pred)
                .WithGroups(
                    pred,
                    _ => new InboxCategory(string.Empty),
                    false
                );
        }

        private IEnumerable<IEither<InboxTask, InboxCategory>> GetOrderedTasks(IEnumerable<InboxTask> tasks, InboxSortMode mode)
        {
            switch (mode)
            {
                case InboxSortMode.Starred:
                    return GetOrderedTasks(tasks, t => t.IsStarred);
                case InboxSortMode.Important:
                    return GetOrderedTasks(tasks, t => t.IsImportant);
                case InboxSortMode.DateAscending:
                    return GetOrderedTasksByDateAscending(tasks);
                case InboxSortMode.DateDescending:
                    return GetOrderedTasksByDateDescending(tasks);
                default:
                    // None and any unlisted mode wrap each task as an Either, with no reordering
                    // and no categories.
                    return tasks.Select(t => new Either<InboxTask, InboxCategory>(t));
            }
        }
    }
}
