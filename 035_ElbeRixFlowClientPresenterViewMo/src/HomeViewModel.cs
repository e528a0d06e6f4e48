/*
 * Acts as the home view for a presenter: it registers itself with the presenter and starts
 * initialization when constructed, exposes commands that forward clicks and search results to
 * presenter operations, and turns presenter callbacks into bindable properties and events. When
 * the presenter hands over a menu collection, RefreshItems rebuilds the menu view models and picks
 * the selected menu. It picks from the previous selection, the shared HomeTransitionState, or the
 * StartedExecutionState, and it may then raise an inbox transition. The two shared state objects
 * are reset here once a pending target they hold has been matched, so a later refresh does not
 * reapply it.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System.Linq;
using System.Windows.Input;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    /// <summary>
    /// Implements IHomeView so the presenter can push results and transitions back into it; each
    /// transition becomes an event for the UI layer.
    /// </summary>
    public class HomeViewModel : ViewModel, IHomeView
    {
        private readonly IHomeViewPresenter _presenter;
        /// <summary>
        /// Stays null until Started or UpdateMenu runs, and RefreshItems then produces an empty
        /// menu list.
        /// </summary>
        private MenuCollection? _menuCollection;
        private readonly Cmd _reloadCommand;
        private readonly Cmd<HomeSearchResult> _startSearchResultCommand;
        private readonly Cmd<HomeSearchResult> _contextualSearchResultCommand;
        private readonly IMenuDisclosureState _disclosureStateContainer;
        private readonly StartedExecutionState _executionState;
        private readonly HomeTransitionState _homeTransitionState;
        private readonly IWebLinkHandlingService _webLinkHandling;
        private MenuViewModel? _selectedMenu;
        private IReadOnlyCollection<MenuViewModel> _menus = new List<MenuViewModel>();
        private IMaybe<OfflineAttention> _offlineAttention = Actually.No<OfflineAttention>();
        /// <summary>
        /// Holds the menu id of the last workflow item opened contextually from a menu, and is
        /// handed to the next ContextualMenuViewModel.
        /// </summary>
        private IMaybe<MenuId> _contextualMenuId = Actually.No<MenuId>();

        public HomeViewModel(IHomeViewPresenter presenter, IHomeViewStrings homeViewStrings,
            IMenuDisclosureState disclosureStateContainer, StartedExecutionState executionState,
            HomeTransitionState homeTransitionState, IWebLinkHandlingService webLinkHandling)
        {
            HomeViewStrings = homeViewStrings;
            _presenter = presenter;
            _disclosureStateContainer = disclosureStateContainer;
            _executionState = executionState;
            _homeTransitionState = homeTransitionState;
            _webLinkHandling = webLinkHandling;
            // Enrol comes before OnInitialize starts, so the presenter already holds this view if
            // initialization calls back into it.
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();

            // Reload runs under this view's load mask, as do workflow starts, inbox opens and
            // search-result opens below.
            _reloadCommand = new Cmd(() => _presenter.OnReload.InLoadMask(this).Start());
            _startSearchResultCommand =
                new Cmd<HomeSearchResult>(i => _presenter.OpenSearchResult(i).InLoadMask(this).Start());
            // Contextual search results go through OpenContextual without a load mask.
            _contextualSearchResultCommand = new Cmd<HomeSearchResult>(OpenContextual);
        }

        public event EventHandler<EventArgs>? TransitionedToLoginView;
        public event EventHandler<EventArgs>? TransitionedToOfflineView;
        public event EventHandler<EventArgs>? TransitionedToPreferenceView;
        public event EventHandler<EventArgs>? MenuUpdated;
        public event EventHandler<TransitionedToExecutionViewEventArgs>? TransitionedToExecutionView;
        public event EventHandler<TransitionedToInboxViewEventArgs>? TransitionedToInboxView;
        public event EventHandler<EventArgs>? HomeStarted;
        public event EventHandler<PreferencesUpdatedEventArgs>? PreferencesUpdated;
        public event EventHandler<ContextualMenuOpenViewEventArgs>? ContextualOpened;

        public HomeSearchProvider? SearchProvider { get; private set; }
        /// <summary>
        /// Left at default until Initialize assigns it, so it must not be read before the presenter
        /// calls Initialize.
        /// </summary>
        public ColorCode BannerColor { get; private set; } = default!;
        public IHomeViewStrings HomeViewStrings { get; }
        public ICommand ReloadCommand => _reloadCommand;
        public ICommand StartSearchResultCommand => _startSearchResultCommand;
        public ICommand ContextualSearchResultCommand => _contextualSearchResultCommand;

        public IReadOnlyCollection<MenuViewModel> Menus
        {
            get => _menus;
            set
            {
                _menus = value;
                RaisePropertyChanged(nameof(Menus));
            }
        }

        public MenuViewModel? SelectedMenu
        {
            get => _selectedMenu;
            set
            {
                _selectedMenu = value;
                RaisePropertyChanged(nameof(SelectedMenu));
            }
        }

        public IMaybe<OfflineAttention> OfflineAttention
        {
            get => _offlineAttention;
            set
            {
                _offlineAttention = value;
                RaisePropertyChanged(nameof(OfflineAttention));
            }
        }

        /// <summary>
        /// A menu item is either a workflow paired with its menu id or an inbox; each case starts a
        /// different presenter operation.
        /// </summary>
        private void MenuItemClick(Either<(Workflow, MenuId), Inbox> item)
        {
            item.Switch(
                w =>
                {
                    // Records the clicked item's menu id in the shared transition state, which
                    // RefreshItems checks when the menus are rebuilt, before the workflow starts.
                    _homeTransitionState.Set(Actually.No<Guid>(), w.Item2.ToSome(), Actually.No<Guid>());
                    _presenter.OnStartWorkflow.InLoadMask(this).Start(w.Item1.Identity);
                },
                i => _presenter.OnOpenInbox.InLoadMask(this).Start((Guid)i.Id)
            );
        }

        /// <summary>
        /// Only workflow items open a contextual menu; inbox items are ignored.
        /// </summary>
        private void MenuItemContextualClick(Either<(Workflow, MenuId), Inbox> item)
        {
            item.Switch(
                w =>
                {
                    // Stored before the presenter is notified, so InitializeContextualMenu sees
                    // this menu id if the presenter calls it back.
                    _contextualMenuId = w.Item2.ToSome();
                    _presenter.OnWorkflowContextualSelected.Start(w.Item1);
                },
                _ => { }
            );
        }

        /// <summary>
        /// Only workflow results open contextually; inbox and task results do nothing, and
        /// _contextualMenuId keeps whatever an earlier menu click set.
        /// </summary>
        private void OpenContextual(HomeSearchResult item)
        {
            item.Switch<Workflow, Inbox, InboxTask>(
                w => _presenter.OnWorkflowContextualSelected.Start(w),
                _ => { },
                _ => { }
            );
        }

        public void Initialize(ColorCode bannerColor, HomeSearchProvider searchProvider)
        {
            BannerColor = bannerColor;
            SearchProvider = searchProvider;
        }

        /// <summary>
        /// Runs the started step in normal mode, raises HomeStarted, and then, if a web link
        /// carries workflow info, starts that workflow with the link's parameters.
        /// </summary>
        public void OnRendered()
        {
            _presenter
                .OnStarted
                .InLoadMask(this)
                .Run(InitializationMode.Normal)
                .ContinueWith(_ => HomeStarted?.Invoke(this, EventArgs.Empty))
                .ContinueWith(_ =>
                    _webLinkHandling
                        .GetWebLinkInfo()
                        .IfSome(info =>
                            _presenter.OnStartWorkflowWithParameters.InLoadMask(this).Run(info.WorkflowId,
                                info.Parameters)));
        }

        /// <summary>
        /// Wraps the contextual presenter in a view model that shares the transition state and the
        /// remembered menu id, then publishes it through ContextualOpened.
        /// </summary>
        public void InitializeContextualMenu(IContextualMenuPresenter presenter)
        {
            var e = new ContextualMenuOpenViewEventArgs(
                new ContextualMenuViewModel(this, presenter, _homeTransitionState, _contextualMenuId));

            ContextualOpened?.Invoke(this, e);
        }

        public void NotifyPreferencesUpdated(string message)
        {
            PreferencesUpdated?.Invoke(this, new PreferencesUpdatedEventArgs(message));
        }

        public void RaiseAttentionForOfflineData(IMaybe<OfflineAttention> offlineAttention)
        {
            OfflineAttention = offlineAttention;
        }

        /// <summary>
        /// Stores the collection and rebuilds the menus.
        /// </summary>
        public void Started(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention)
        {
            _menuCollection = menuCollection;
            RefreshItems();
        }

        /// <summary>
        /// Chooses the selection in priority order: the previous menu if its id survives, a pending
        /// inbox, the started execution's inbox, a pending workflow, a pending menu id, else the
        /// first menu. For example, if the old menu is gone and the transition state holds inbox X
        /// found in the second menu, the second menu is selected and X is opened after Menus is
        /// set.
        /// </summary>
        private void RefreshItems()
        {
            var inboxIdToOpen = Actually.No<Guid>();

            var menus = _menuCollection?
                .Menus
                .Select(m => new MenuViewModel(m, MenuItemClick, MenuItemContextualClick))
                .ToList() ?? new List<MenuViewModel>();

            // is where the _selectMenu.Menuid is still in the list from the refresh?
            if (menus.FirstOrNone(x => x.MenuId.Equals(_selectedMenu?.MenuId)).TryGetValue(out var selectedMenuViewModel))
            {
                // if this exists it overrides the default to reset to no selection
                _selectedMenu = selectedMenuViewModel;
            }
            // but do we have a inbox asking to be opened
            else if (_homeTransitionState.InboxId.TryGetValue(out var inbox) &&
                     menus.FirstOrNone(
                             x => x.Items
                                 .Any(t => t.Actual.Match(
                                     _ => false,
                                     i => i.Id.Equals(new InboxId(inbox)))))
                         .TryGetValue(out var selectedInboxViewModelMenu))
            {
                // Selects the menu containing the pending inbox, queues that inbox to open, and
                // clears the transition state so it is not applied again.
                _selectedMenu = selectedInboxViewModelMenu;
                inboxIdToOpen = inbox.ToSome();
                _homeTransitionState.Reset();
            }
            else if (_executionState.Get().TryGetValue(out var exec) &&
                     exec.InboxId.TryGetValue(out var eInboxId) &&
                     menus.FirstOrNone(
                             x => x.Items
                                 .Any(t => t.Actual.Match(
                                     _ => false,
                                     i => i.Id.Equals(new InboxId(eInboxId)))))
                         .TryGetValue(out var execSelectedMenuViewModel))
            {
                // Same as the inbox case, but the inbox comes from the stored execution state,
                // which is cleared instead.
                _selectedMenu = execSelectedMenuViewModel;
                inboxIdToOpen = eInboxId.ToSome();
                _executionState.Reset();
            }
            else if (_homeTransitionState.WorkflowIdentity.TryGetValue(out var workflowIdentity) &&
                     menus.FirstOrNone(
                             x => x.Items
                                 .Any(t => t.Actual.Match(
                                     w => w.Identity.Equals(workflowIdentity),
                                     _ => false)))
                         .TryGetValue(out var workflowSelectedMenuViewModel))
            {
                // A pending workflow selects the menu containing it; no inbox is opened.
                _selectedMenu = workflowSelectedMenuViewModel;
                _homeTransitionState.Reset();
            }
            else if (_homeTransitionState.MenuIdentity.TryGetValue(out var menuIdentity) &&
                     menus.FirstOrNone(x => x.MenuId.Equals(menuIdentity))
                         .TryGetValue(out var menuSelectedMenuViewModel))
            {
                // A pending menu id selects that menu directly.
                _selectedMenu = menuSelectedMenuViewModel;
                _homeTransitionState.Reset();
            }
            else
            {
                // Falls back to the first menu, or null when the list is empty.
                _selectedMenu = menus.FirstOrDefault();
            }

            Menus = menus;
            // _selectedMenu was assigned directly, bypassing the setter, so the change is
            // announced once here after Menus is replaced.
            RaisePropertyChanged(nameof(SelectedMenu));

            // Raised last, so listeners see the updated menus and selection before the inbox view
            // opens.
            inboxIdToOpen.IfSome(i => ((IHomeView)this).TransitionToInboxView(i));
        }

        /// <summary>
        /// These explicit interface members are reachable only through the interface, such as by
        /// the presenter, and each just raises the matching event.
        /// </summary>
        void IHomeView.TransitionToExecutionView(Guid executionId)
        {
            TransitionedToExecutionView?.Invoke(this, new TransitionedToExecutionViewEventArgs(executionId));
        }

        void IHomeView.TransitionToInboxView(Guid inboxId)
        {
            TransitionedToInboxView?.Invoke(this, new TransitionedToInboxViewEventArgs(inboxId));
        }

        void IView.TransitionToLoginView() => TransitionedToLoginView?.Invoke(this, EventArgs.Empty);

        void IHomeView.TransitionToOfflineView() => TransitionedToOfflineView?.Invoke(this, EventArgs.Empty);

        void IHomeView.TransitionToPreferenceView() =>
            TransitionedToPreferenceView?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Same rebuild as Started, followed by MenuUpdated once the new menus and selection are in
        /// place.
        /// </summary>
        public void UpdateMenu(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention)
        {
            _menuCollection = menuCollection;
            RefreshItems();
            MenuUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}
