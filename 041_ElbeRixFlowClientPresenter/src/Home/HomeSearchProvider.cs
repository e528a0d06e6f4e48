/*
 * Searches the home screen's workflows, inboxes and open inbox tasks for a text, matching titles
 * and descriptions case-insensitively. Each Search call builds a fresh MenuCollection from the
 * querist. It collects matching menu items with duplicates removed, then the unconsumed matching
 * tasks of every inbox in the menus, and caps the combined result. HomeSearchResult wraps any one
 * of the three kinds and exposes the shared display fields by matching on whichever case it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home
{
    public class HomeSearchProvider
    {
        /// <summary>
        /// Applied after concatenation, so menu matches come first: 20 workflow or inbox hits plus
        /// 10 task hits yield the 20 hits and the first 5 tasks.
        /// </summary>
        private const int MaxSearchResults = 25;
        private readonly IHomeViewQuerist _querist;

        internal HomeSearchProvider(IHomeViewQuerist querist)
        {
            _querist = querist;
        }

        public IReadOnlyCollection<HomeSearchResult> Search(string text)
        {
            // Built anew on every call, so results follow the querist's current data rather than
            // an earlier snapshot.
            var homeMenus = new MenuCollection(_querist);

            // Search in workflow-list for the supplied string
            IEnumerable<HomeSearchResult> workflowSearchResults =
                homeMenus
                    .Menus
                    .SelectMany(m => m.AllItems())
                    .Where(i => MatchesSearch(i, text))
                    .Distinct(e => e.Match(w => w.Identity, i => i.Id))
                    .Select(ToSearchResult);

            // Search in todolist for the supplied string
            IEnumerable<HomeSearchResult> todoListSearchResults = homeMenus
                .Menus
                .SelectMany(m => m.AllItems())
                .Choose(item => item.Right())
                .SelectMany(inbox => inbox.Tasks)
                .Where(t => !t.Consumed)
                .Where(t => MatchesSearch(t, text))
                .Select(ToSearchResult);

            // Both queries are lazy and run only here; Take stops enumerating once 25 results are
            // collected, so later tasks are never tested.
            return workflowSearchResults.Concat(todoListSearchResults).Take(MaxSearchResults).ToList();
        }

        /// <summary>
        /// string.Contains returns true for an empty search, so an empty text matches every item
        /// and the result is simply the first 25.
        /// </summary>
        private static bool MatchesSearch(Workflow workflow, string search) =>
            workflow.Title.Contains(search, StringComparison.OrdinalIgnoreCase) ||
            workflow.Description.Contains(search, StringComparison.OrdinalIgnoreCase);

        private static bool MatchesSearch(Inbox inbox, string search) =>
            inbox.Title.Contains(search, StringComparison.OrdinalIgnoreCase) ||
            inbox.Description.Contains(search, StringComparison.OrdinalIgnoreCase);

        private static bool MatchesSearch(InboxTask task, string search) =>
            task.Title.Contains(search, StringComparison.OrdinalIgnoreCase) ||
            task.Description.Contains(search, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Dispatches to the Workflow or Inbox overload depending on which case the item holds.
        /// </summary>
        private static bool MatchesSearch(Either<Workflow, Inbox> item, string search) =>
            item.Match(
                workflow => MatchesSearch(workflow, search),
                inbox => MatchesSearch(inbox, search));

        private static HomeSearchResult ToSearchResult(Either<Workflow, Inbox> item) =>
            item.Match(workflow => new HomeSearchResult(workflow), inbox => new HomeSearchResult(inbox));

        private static HomeSearchResult ToSearchResult(InboxTask task) => new HomeSearchResult(task);
    }

    public class HomeSearchResult : Either<Workflow, Inbox, InboxTask>
    {
        public HomeSearchResult(Workflow workflow) : base(workflow)
        {
        }

        public HomeSearchResult(Inbox inbox) : base(inbox)
        {
        }

        public HomeSearchResult(InboxTask inboxTask) : base(inboxTask)
        {
        }

        public string Title => Match(w => w.Title, i => i.Title, t => t.Title);
        /// <summary>
        /// Inboxes have no paused state here and always report false.
        /// </summary>
        public bool IsPaused => Match(w => w.IsPaused, i => false, t => t.IsPaused);
        public string Icon => Match(w => w.Icon, i => i.Icon, t => t.Icon);
        /// <summary>
        /// Only inboxes carry a count, their badge value; workflows and tasks report 0.
        /// </summary>
        public int Amount => Match(w => 0, i => i.BadgeValue, t => 0);
        /// <summary>
        /// Tasks supply their ColorCode field where the other kinds supply ThemeColorHexCode; an
        /// unparsable value becomes white.
        /// </summary>
        public ColorCode ColorCode => ColorCode.Parse(Match(w => w.ThemeColorHexCode, i => i.ThemeColorHexCode, t => t.ColorCode)).Otherwise(ColorCode.White);
        public string Description => Match(w => w.Description, i => i.Description, t => t.Description);
        /// <summary>
        /// Actually.Yes is passed as a method group that wraps the workflow; the other two cases
        /// yield an empty IMaybe.
        /// </summary>
        public IMaybe<Workflow> AsWorkflow() => Match(Actually.Yes, _ => Actually.No<Workflow>(), _ => Actually.No<Workflow>());
        public bool IsWorkflow() => Match(_ => true, _ => false, _ => false);
        public IMaybe<Inbox> AsInbox() => Match(_ => Actually.No<Inbox>(), Actually.Yes, _ => Actually.No<Inbox>());
        public bool IsInbox() => Match(_ => false, _ => true, _ => false);
        public IMaybe<InboxTask> AsInboxTask() => Match(_ => Actually.No<InboxTask>(), _ => Actually.No<InboxTask>(), Actually.Yes);
        public bool IsInboxTask() => Match(_ => false, _ => false, _ => true);
    }
}
