/*
 * Backs the inbox screen and acts as the view its presenter drives. The constructor enrols with
 * the presenter and starts its initialization; the presenter then calls Initialize, which sets the
 * title and colour and starts OnStarted under a load mask, and Started fills the items and
 * calendar and restores sort mode and date from saved state. StateChangeCommand sends the current
 * sort, search and day back to the presenter, which answers through UpdateItems. Clicking a task
 * item records its inbox in the shared transition state and asks the presenter to start it. The
 * Transition and Close methods only raise events for the owner to handle.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class InboxViewModel : ViewModel, IInboxView
    {
        private readonly IInboxPresenter _presenter;
        private readonly HomeTransitionState _transitionState;

        public event System.EventHandler ClosedInbox;
        public event System.EventHandler TransitionedToLogin;
        public event System.EventHandler<TransitionedToExecutionViewEventArgs> TransitionedToExecution;

        public InboxViewModel(IInboxPresenter presenter, HomeTransitionState transitionState)
        {
            _presenter = presenter;
            _transitionState = transitionState;
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
            // The lambda reads SortMode, SearchedText and SelectedDay when the command runs, not
            // when it is created, so it always sends the values current at that moment.
            _viewStateChangeCommand = new Cmd(
                () =>
                _presenter.OnChangeViewState.Start(new InboxViewState(SortMode, SearchedText, SelectedDay)), enabled: true);
        }

        public ColorCode BannerColor { get; private set; }
        public string InboxTitle { get; private set; }

        private IInboxSavedStateProvider _stateProvider;
        public IInboxSavedStateProvider StateProvider
        {
            get
            {
                return _stateProvider;
            }
            set
            {
                _stateProvider = value;
                RaisePropertyChanged(nameof(StateProvider));
            }
        }

        private IReadOnlyCollection<InboxItemViewModel> _items = new List<InboxItemViewModel>();
        public IReadOnlyCollection<InboxItemViewModel> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        private ITaskCalendarInfo _calendarInfo;
        public ITaskCalendarInfo CalendarInfo
        {
            get
            {
                return _calendarInfo;
            }
            set
            {
                _calendarInfo = value;
                RaisePropertyChanged(nameof(CalendarInfo));
            }
        }

        private InboxSortMode _sortMode;
        public InboxSortMode SortMode
        {
            get
            {
                return _sortMode;
            }
            set
            {
                // The equality guard means assigning the same sort mode raises no notification;
                // SelectDay and ShowCalendar have no guard and notify on every assignment.
                if (_sortMode == value)
                    return;
                _sortMode = value;
                RaisePropertyChanged(nameof(SortMode));
            }
        }

        private System.DateTime _selectDay;
        public System.DateTime SelectDay
        {
            get
            {
                return _selectDay;
            }
            set
            {
                _selectDay = value;
                RaisePropertyChanged(nameof(SelectDay));
            }
        }

        private string _searchText;
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                if (_searchText == value)
                    return;
                _searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        private bool _showCalendar;
        public bool ShowCalendar
        {
            get
            {
                return _showCalendar;
            }
            set
            {
                _showCalendar = value;
                RaisePropertyChanged(nameof(ShowCalendar));
            }
        }

        private readonly Cmd _viewStateChangeCommand;
        public ICommand StateChangeCommand
        {
            get
            {
                return _viewStateChangeCommand;
            }
        }

        public void Initialize(string inboxTitle, ColorCode bannerColor)
        {
            InboxTitle = inboxTitle;
            BannerColor = bannerColor;
            _presenter.OnStarted.InLoadMask(this).Start();
        }

        public void Started(IInboxSavedStateProvider viewStateProvider, IReadOnlyList<IEither<InboxTask, InboxCategory>> items, ITaskCalendarInfo taskCalendarInfo)
        {
            // Each property setter raises its own change notification, so the view refreshes items
            // and calendar one after the other.
            StateProvider = viewStateProvider;
            Items = CreateItemViews(items);
            CalendarInfo = taskCalendarInfo;
            
            // ShowCalendar follows whether the saved state holds a date; when it does not,
            // SelectDay keeps its previous value, which is default(DateTime) on a first start.
            SortMode = viewStateProvider.Get().SortMode;
            ShowCalendar = viewStateProvider.Get().ForDate.IsSome();
            viewStateProvider.Get().ForDate.IfSome(v => SelectDay = v);
        }

        public void UpdateItems(IReadOnlyList<IEither<InboxTask, InboxCategory>> items, ITaskCalendarInfo taskCalendarInfo)
        {
            // Replaces the whole item list, so every InboxItemViewModel is new after a sort,
            // search or day change.
            Items = CreateItemViews(items);
            CalendarInfo = taskCalendarInfo;
        }

        public IMaybe<System.DateTime> SelectedDay
        {
            get
            {
                // Returns None whenever the calendar is hidden, even if SelectDay still holds a
                // date, so a hidden calendar never filters the request.
                return Actually.If(ShowCalendar)
                    .Then(() => SelectDay);
            }
        }

        public IMaybe<string> SearchedText
        {
            get
            {
                // Null and empty search text both become None; for example "" sends no search,
                // while "abc" sends Some("abc").
                return Actually.If(!string.IsNullOrEmpty(SearchText))
                    .Then(() => SearchText);
            }
        }

        private IReadOnlyCollection<InboxItemViewModel> CreateItemViews(IReadOnlyList<IEither<InboxTask, InboxCategory>> items)
        {
            // ToList builds the view models once; each click callback captures its own entry, so
            // clicking reports that exact item.
            return items.Select(i => new InboxItemViewModel(i, () => ItemClicked(i))).ToList();
        }

        private void ItemClicked(IEither<InboxTask, InboxCategory> item)
        {
            // Only tasks react to a click; clicking a category does nothing.
            item.Switch(
                t =>
                {
                    // The inbox id is stored before the item is started, with no menu and no Guid,
                    // so a later return to home can find this inbox.
                    _transitionState.Set(((System.Guid)t.InboxId).ToSome(), Actually.No<MenuId>(), Actually.No<System.Guid>());
                    _presenter.OnStartItem.InLoadMask(this).Start(t);
                }
                , _ => { });
        }

        private System.Guid GetInboxId()
        {
            // Takes the inbox id of the first task item, or Guid.Empty when the list holds no
            // tasks; for items [category, task in inbox X] the result is X.
            return _items.FirstOrNone(x => x.IsTask).Select(x => (System.Guid)x.InboxId).Otherwise(() => System.Guid.Empty);
        }
        
        public void TransitionToLoginView()
        {
            TransitionedToLogin?.Invoke(this, System.EventArgs.Empty);
        }
        public void TransitionToExecutionView(System.Guid executionId)
        {
            // The inbox id is read from the current item list when the transition is raised, not
            // from the item that was clicked.
            TransitionedToExecution?.Invoke(this, new TransitionedToExecutionViewEventArgs(executionId, GetInboxId()));
        }
        public void CloseInbox()
        {
            ClosedInbox?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
