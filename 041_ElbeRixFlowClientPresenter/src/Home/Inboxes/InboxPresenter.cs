/*
 * Drives an inbox page by wiring view commands to private handlers and posting sorted, filtered
 * task lists and calendar info to the view. Initialize sets the title and banner colour. Started
 * rebuilds the list from the state remembered for the inbox id. ChangeViewState stores a new state
 * and refreshes the items. ReloadMenu reloads data through the mutator and then runs Started
 * again. StartItem starts a task and moves to its execution view. An absent inbox, or one flagged
 * as no longer existing, leads to an error dialog whose command closes the inbox.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes
{
    public class InboxPresenter : PagePresenter<IInboxView>, IInboxPresenter
    {
        private readonly IHomeViewQuerist _querist;
        private readonly IHomeViewMutator<CommandResult> _mutator;
        private readonly IDateTimeStrings _dateTimeStrings;
        private readonly IInboxStrings _inboxStrings;
        private readonly IInboxStateMemory _stateMemory;
        private readonly IMaybe<Inbox> _inbox;
        private readonly IPreferences _preferences;
        /// <summary>
        /// True only while ReloadMenu is awaiting the reload and the following Started; exposed
        /// through IsReloading.
        /// </summary>
        private bool _isReloading = false;
        private readonly IDialogViewer _dialogViewer;

        public InboxPresenter(
            IHomeViewQuerist querist,
            IHomeViewMutator<CommandResult> mutator,
            IDateTimeStrings dateTimeStrings,
            IInboxStrings inboxStrings,
            IInboxStateMemory stateMemory,
            IMaybe<Inbox> inbox,
            IPreferences preferences, 
            IDialogViewer dialogViewer)
        {
            _querist = querist;
            _mutator = mutator;
            _dateTimeStrings = dateTimeStrings;
            _inboxStrings = inboxStrings;
            _stateMemory = stateMemory;
            _inbox = inbox;
            _preferences = preferences;
            _dialogViewer = dialogViewer;
            OnInitialize = new ActionStartableCommand(Initialize);
            OnStarted = new UICommand(Started);
            OnStartItem = new UICommand<InboxTask>(StartItem);
            OnChangeViewState = new ActionStartableCommand<InboxViewState>(ChangeViewState);
            OnReloadMenu = new UICommand(ReloadMenu);
        }

        public IStartableCommand OnInitialize { get; }

        public IUICommand<InboxTask> OnStartItem { get; }

        public IUICommand OnStarted { get; }

        public IUICommand OnReloadMenu { get; }

        public IStartableCommand<InboxViewState> OnChangeViewState { get; }

        private void Initialize()
        {
            if (_inbox.TryGetValue(out Inbox inbox))
            {
                // The banner colour falls back to white when the hex code from the querist does
                // not parse.
                View.Post(view => view.Initialize(inbox.Title, ColorCode.Parse(_querist.ThemeColorHexCodeForBanner()).Otherwise(ColorCode.White)));
            }
            else
            {
                ShowInboxErrorMessage();
            }
        }

        private Task Started()
        {
            // Both an absent inbox and one whose InboxExist is false show the error dialog, and
            // the method still returns a completed task.
            if (!_inbox.TryGetValue(out Inbox inbox) || !inbox.InboxExist)
            {
                ShowInboxErrorMessage();
                return Task.CompletedTask;
            }

            // Each of the three reads fetches the remembered state separately. With nothing
            // remembered, the defaults are no sort, no search and no date.
            var viewState = _stateMemory.GetMemorizedState((Guid)inbox.Id)
                .Select(s => s.SortMode)
                .Otherwise(InboxSortMode.None);

            var search = _stateMemory.GetMemorizedState((Guid)inbox.Id)
                .Select(s => s.Search)
                .Otherwise(Actually.No<string>());

            var dateTime = _stateMemory.GetMemorizedState((Guid)inbox.Id)
                .Select(s => s.ForDate)
                .Otherwise(Actually.No<DateTime>());

            var state = new InboxViewState(viewState, search, dateTime);

            // The restored state goes to the view wrapped in a provider, next to the task list
            // built from that same state.
            var stateProvider = new InboxSavedStateProvider(state);
            
            // Calendar info is computed from all tasks of the inbox, not from the filtered list,
            // so its date range does not depend on the search or date filter.
            View.Post(view => 
                view.Started(
                    stateProvider,
                    new InboxSorter(
                            _dateTimeStrings)
                        .GetTasks(
                            inbox.Tasks,
                            state.SortMode,
                            state.Search.Otherwise(string.Empty),
                            state.ForDate)
                        .ToList(),
                    InboxTaskCalendarInfo.Calculate(inbox.Tasks.ToList())
                )
            );

            return Task.CompletedTask;
        }

        private void ShowInboxErrorMessage()
        {
            // The command given to the dialog posts CloseInbox to the view.
            _dialogViewer.ShowMessageDialog(
                _inboxStrings.NoLongerExistError,
                Actually.No<string>(),
                new ActionStartableCommand(() => View.Post(v => v.CloseInbox())).ToSome<IStartableCommand>()
            );
        }

        public bool IsReloading()
        {
            return _isReloading;
        }

        private async Task ReloadMenu()
        {
            // Does nothing unless the preference is on. Otherwise the flag brackets both the data
            // reload and the rebuild through Started.
            if (!_preferences.ReloadMenuAutomatically) return;
            _isReloading = true;
            await _mutator.Reload();
            await Started();
            _isReloading = false;
        }

        private void ChangeViewState(InboxViewState viewState)
        {
            if (!_inbox.TryGetValue(out Inbox inbox) || !inbox.InboxExist)
            {
                ShowInboxErrorMessage();
                return;
            }

            // The search is not remembered: memory keeps the sort mode and date with an empty
            // search. The list posted below is still filtered by the given search, so a later
            // Started shows the list without it.
            _stateMemory.PutMemorizedState(
                (Guid)inbox.Id,
                new InboxViewState(
                    viewState.SortMode,
                    Actually.No<string>(),
                    viewState.ForDate)
            );

            View.Post(view =>
                view.UpdateItems(
                    new InboxSorter(
                            _dateTimeStrings)
                        .GetTasks(
                            inbox.Tasks,
                            viewState.SortMode,
                            viewState.Search.Otherwise(string.Empty),
                            viewState.ForDate)
                        .ToList(),
                        InboxTaskCalendarInfo.Calculate(inbox.Tasks.ToList()
                    )
                )
            );
        }

        private async Task StartItem(InboxTask task)
        {
            // Navigation happens only when starting succeeds and the querist then reports a job id
            // for the task; otherwise nothing is posted.
            if (await _mutator.StartInboxItem(task.InboxId, task.InboxTaskId).IsSuccess())
            {
                _querist.JobIdOfStartedInboxTask(task.InboxId, task.InboxTaskId)
                    .IfSome(id =>
                            View.Post(view => view.TransitionToExecutionView((Guid)id))
                    );
            }
        }
    }
}
