/*
 * Code-behind for the home page shell: it casts the injected home and navigation views to their
 * view models, subscribes to their events, and turns those events into re-renders, view switches,
 * a snackbar, an inbox dialog or navigation to the login or execution routes. After the first
 * render it registers with KeyEventService, so OnKeyDown receives keys: Ctrl+Up/Down cycles the
 * drawer menu focus and switches the menu after a debounce, Ctrl+Left/Right cycles card focus,
 * Enter runs the focused card's action, and Ctrl+Alt+F opens search. Focus lives in the shared
 * card and drawer focus states, not in this component. Dispose removes every handler and the key
 * connection.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Home.Components;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using Action = System.Action;
using Task = System.Threading.Tasks.Task;

using Guid = System.Guid;


namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Home
{
    public partial class HomeNavControllerView : ComponentBase, IDisposable, IKeyListener
    {
        private const string DrawerIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>";

        private const string UpdateMenusIcon = "<path d=\"M0 0h24v24H0V0zm0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12.35 15.65l2.79-2.79c.31-.31.09-.85-.35-.85H13V4c0-.55-.45-1-1-1s-1 .45-1 1v8H9.21c-.45 0-.67.54-.35.85l2.79 2.79c.19.2.51.2.7.01zM21 3h-5.01c-.54 0-.99.45-.99.99 0 .55.45.99.99.99H20c.55 0 1 .45 1 1v12.03c0 .55-.45 1-1 1H4c-.55 0-1-.45-1-1V5.99c0-.55.45-1 1-1h4.01c.54 0 .99-.45.99-.99 0-.55-.45-1-.99-1H3c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h18c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z\"/>";

        private const string AppBarMenuIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

        [Inject]
        protected IHomeNavControllerView HomeNavView { get; set; } = default!;

        [Inject]
        protected IColorMixer ColorMixer { get; set; } = default!;

        [Inject]
        protected INavigationManager NavigationManager { get; set; } = default!;

        [Inject]
        protected WindowSizeManagerService SizeManager { get; set; } = default!;

        [Inject]
        protected IDialogService DialogService { get; set; } = default!;

        [Inject]
        protected IColorHelper ColorHelper { get; set; } = default!;

        [Inject]
        protected IBrowserViewportService BrowserViewportService { get; set; } = default!;

        [Inject]
        protected ISnackbar Snackbar { get; set; } = default!;

        [Inject]
        protected IHomeView HomeView { get; set; } = default!;

        [Inject]
        protected ISubTaskItemState SubTaskItemState { get; set; } = default!;

        [Inject]
        protected IUserStepState UserStepState { get; set; } = default!;

        [Inject]
        protected IJSRuntime Js { get; set; } = default!;

        [Inject]
        protected IHomeViewCardFocusState CardFocusState { get; set; } = default!;

        [Inject]
        protected IHomeViewDrawerMenuFocusState HomeViewDrawerMenuFocusState { get; set; } = default!;

        [Inject]
        protected KeyEventService KeyEventService { get; set; } = default!;

        [Inject]
        private IViewInjector ViewInjector { get; set; } = default!;

        /// <summary>
        /// Set in OnInitializedAsync by casting the injected HomeView, so the handlers and styles
        /// below can reach members the interface does not expose.
        /// </summary>
        private HomeViewModel _viewModel = default!;

        private HomeNavControllerViewModel _homeNavViewModel = default!;

        private HomeMenuView? _homeMenuView;

        private SearchMenuView? _searchMenuView;

        private HomeNavDrawerView? _homeNavDrawerView;

        private WorkflowSearchField? _workflowSearchField;

        private MudMenu? _appBarMenu;

        /// <summary>
        /// Holds the view model of the last opened contextual menu; starts as an empty Maybe until
        /// OnContextualMenuOpened fills it.
        /// </summary>
        private IMaybe<ContextualMenuViewModel> _currentContextMenuModel = Actually.No<ContextualMenuViewModel>();

        /// <summary>
        /// Selects which home sub-view is shown; ChangeView is the only writer and skips the
        /// re-render when the requested view is already current.
        /// </summary>
        private HomeViewState _viewState = HomeViewState.HomeMenu;

        private DotNetObjectReference<HomeNavControllerView>? _currentComponentReference;
        private Action<int>? _debounce;
        private bool _drawerOpen = true;
        private bool _isMobile;
        /// <summary>
        /// Latch for OnAfterRenderAsync: once the selected menu has been matched to its drawer
        /// index, the menu list is no longer searched on later renders.
        /// </summary>
        private bool _selectedMenuFound;
        /// <summary>
        /// Set when Ctrl+Up/Down moved the drawer focus; ChangeView reads it to avoid toggling the
        /// drawer on Xs screens, then clears it.
        /// </summary>
        private bool _usingDrawerNavigation;
        /// <summary>
        /// Card position used by the Ctrl+Left/Right wrap logic; cards are numbered from 1, and
        /// OpenSearchField sets focus 0 for the search field.
        /// </summary>
        private int _elementFocusedIndex;
        private Guid? _connectionId;
        private bool _searchFieldOpen;
        private string _searchedText = string.Empty;

        private string _workflowContainer = "workflows";

        /// <summary>
        /// Read on every access rather than cached, so the debounced menu switch receives the focus
        /// id that the arrow handler has just stored.
        /// </summary>
        private int WorkflowMenuToFocus => HomeViewDrawerMenuFocusState.GetMenuFocusId();

        private void DrawerToggle()
        {
            _drawerOpen = !_drawerOpen;
        }

        private void ReloadMenus()
        {
            _viewModel?.ReloadCommand.Execute(null);
        }

        /// <summary>
        /// True while either view model is still unassigned (before OnInitializedAsync runs) or
        /// while either reports busy.
        /// </summary>
        private bool IsBusy => _viewModel == null || _homeNavViewModel == null || _viewModel.IsBusy || _homeNavViewModel.IsBusy;

        /// <summary>
        /// The text colour is a contrast colour that ColorHelper derives from the banner colour, so
        /// text stays readable on any banner; with no navigation view model the banner counts as
        /// black.
        /// </summary>
        private string TextColorStyle => "color: " + ColorHelper.GetContrastRgbColor(_homeNavViewModel?.BannerColor.ToWebColor() ?? Presenter.Values.ColorCode.Black.ToWebColor()) + ";";

        private string BannerColorStyle => $"background-color: {_homeNavViewModel?.BannerColor.ToWebColor() ?? Presenter.Values.ColorCode.Black.ToWebColor()};";

        private string SearchBarStyleDesktop => "color: black; background-color: white; border-radius: 5px; border-color: lightgray; width: 300px";

        private string SearchBarStyleMobile => "color: " + ColorHelper.GetContrastRgbColor(_homeNavViewModel?.BannerColor.ToWebColor() ?? Presenter.Values.ColorCode.Black.ToWebColor()) + "; border-radius: 5px; width: 100%";

        private string SearchButtonStyle => "color: " + ColorHelper.GetContrastRgbColor(_homeNavViewModel?.BannerColor.ToWebColor() ?? Presenter.Values.ColorCode.Black.ToWebColor()) + "; margin-right: 10px";

        private string WorkflowMenuTitleStyle => "color: " + ColorHelper.GetContrastRgbColor(_homeNavViewModel?.BannerColor.ToWebColor() ?? Presenter.Values.ColorCode.Black.ToWebColor()) + " !important; margin-left: 12px !important";

        /// <summary>
        /// Order matters: the view models are cast and subscribed before OnRendered is called, so
        /// events raised during that call already reach the handlers. Each cast throws
        /// InvalidCastException if the injected implementation is a different type.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            NavigationManager.ResetHistory();
            _viewModel = (HomeViewModel) HomeView;
            _homeNavViewModel = (HomeNavControllerViewModel) HomeNavView;

            _viewModel.PropertyChanged += OnStateChanged;
            _viewModel.TransitionedToExecutionView += OnStartExecution;
            _viewModel.TransitionedToLoginView += OnTransitionToLoginView;
            _viewModel.TransitionedToOfflineView += OnOpenOfflineView;
            _viewModel.TransitionedToPreferenceView += OnOpenPreferenceView;
            _viewModel.TransitionedToInboxView += OnOpenInboxView;
            _viewModel.PreferencesUpdated += OnPreferenceUpdated;
            _viewModel.ContextualOpened += OnContextualMenuOpened;

            _homeNavViewModel.PropertyChanged += OnStateChanged;
            _homeNavViewModel.TransitionedToLoginView += OnTransitionToLoginView;

            // Clears sub-task and user-step state and puts focus on card 1, so the page starts
            // from a fresh focus position.
            SubTaskItemState.Clear();
            UserStepState.Clear();
            CardFocusState.ChangeCardFocus(1);
            _viewModel.OnRendered();
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// The key connection is made on the first render only, which is why Dispose checks
        /// _connectionId before disconnecting.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                if (!string.IsNullOrEmpty(_workflowContainer))
                {
                    _currentComponentReference = DotNetObjectReference.Create(this);
                }
                // The returned id is kept only to pass to Disconnect in Dispose.
                _connectionId = KeyEventService.Connect(this, 1);
                _isMobile = SizeManager.IsMobile;
            }

            // Runs on every render until it succeeds, because Menus may still be empty on the
            // first renders. Example: if SelectedMenu is the third entry, index 2 is found and
            // stored as the drawer focus unless it is already 2, and only then is a re-render
            // requested.
            if (!_selectedMenuFound && _viewModel != null)
            {
                var selectedMenu = _viewModel.Menus
                    .Select((model, index) => (model, index))
                    .FirstOrNone(m => m.model.MenuId.Equals(_viewModel.SelectedMenu!.MenuId));

                if (selectedMenu.TryGetValue(out var menu))
                {
                    _selectedMenuFound = true;
                    if (menu.index != HomeViewDrawerMenuFocusState.GetMenuFocusId())
                    {
                        HomeViewDrawerMenuFocusState.ChangeMenuFocus(menu.index);
                        await InvokeAsync(StateHasChanged);
                    }
                }
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// The debouncer is created once and reused, so rapid Ctrl+arrow presses all go through one
        /// instance with 250 as its interval argument, and only the id passed to it reaches
        /// ChangeMenu.
        /// </summary>
        private void DebounceMenuSwitch()
        {
            _debounce ??= ActionExtensions.Debounce<int>(ChangeMenu, 250);
            _debounce.Invoke(WorkflowMenuToFocus);
        }

        /// <summary>
        /// Resets card focus to the first card before selecting the menu at the given index in the
        /// drawer view, so focus does not point at a card of the previous menu.
        /// </summary>
        private void ChangeMenu(int idToFocus)
        {
            CardFocusState.ChangeCardFocus(1);
            if (_viewModel != null)
            {
                _homeNavDrawerView?.MenuSelected(_viewModel.Menus.ElementAt(idToFocus), idToFocus);
                StateHasChanged();
            }
        }

        /// <summary>
        /// Key repeats are ignored and nothing is handled while a contextual menu is open. id -1
        /// means the caller gave no element, so the current focused card id is used as the starting
        /// point. The result is true for keys acted on here and false otherwise.
        /// </summary>
        public ValueTask<bool> OnKeyDown(KeyboardEventArgs args, int id = -1)
        {
            if (args.Repeat || CardFocusState.IsContextualMenuOpen())
            {
                return new ValueTask<bool>(false);
            }

            if (id == -1)
            {
                _elementFocusedIndex = CardFocusState.GetFocusedCardId();
            }
            else
            {
                _elementFocusedIndex = id;
            }

            int maxMenu = 0;
            var howToFocus = HomeViewDrawerMenuFocusState.GetMenuFocusId();

            if (_viewModel != null)
            {
                maxMenu = _viewModel.Menus.Count() - 1;
            }

            // Single-character keys are lowercased so "F" and "f" share one case; named keys such
            // as "ArrowUp" are longer than one character and are matched unchanged.
            switch (args.Key.Length == 1 ? args.Key.ToLower() : args.Key)
            {
                // The f key returns true even without Ctrl+Alt; only the search field opening
                // depends on both modifiers.
                case "f":
                    if (args is { AltKey: true, CtrlKey: true })
                    {
                        OpenSearchField();
                    }
                    return new ValueTask<bool>(true);
                // Moves drawer focus up and wraps. Example with four menus: maxMenu is 3, so focus
                // 0 becomes -1 and wraps to 3.
                case "ArrowUp":
                    if (args.CtrlKey)
                    {
                        howToFocus--;
                        if (_viewModel != null)
                        {
                            if (howToFocus < 0)
                            {
                                howToFocus = maxMenu;
                            }

                            HomeViewDrawerMenuFocusState.ChangeMenuFocus(howToFocus);

                            _usingDrawerNavigation = true;

                            DebounceMenuSwitch();

                            _homeMenuView?.SetShouldRender();

                            StateHasChanged();

                        }

                        return new ValueTask<bool>(true);
                    }
                    break;
                // Moves drawer focus down and wraps. Example with four menus: focus 3 becomes 4,
                // which exceeds maxMenu 3, so it wraps to 0.
                case "ArrowDown":
                    if (args.CtrlKey)
                    {
                        howToFocus++;

                        if (_viewModel != null)
                        {
                            if (howToFocus > maxMenu)
                            {
                                howToFocus = 0;
                            }

                            HomeViewDrawerMenuFocusState.ChangeMenuFocus(howToFocus);

                            _usingDrawerNavigation = true;

                            DebounceMenuSwitch();

                            _homeMenuView?.SetShouldRender();

                            StateHasChanged();
                        }

                        return new ValueTask<bool>(true);
                    }
                    break;
                // Card ids run from 1 to maxCardId, so stepping left from 1 gives 0 and wraps to
                // the last card. Example: with 5 cards, 1 becomes 5. When search text is present,
                // the search results' card count is used instead of the home menu's.
                case "ArrowLeft":
                    if (args.CtrlKey && _homeMenuView != null)
                    {
                        var maxCardId = _homeMenuView.TotalNumberOfCards;

                        if (!string.IsNullOrWhiteSpace(_searchedText) && _searchMenuView != null)
                        {
                            maxCardId = _searchMenuView.TotalNumberOfCards;
                        }

                        _elementFocusedIndex--;
                        if (_elementFocusedIndex <= 0)
                        {
                            _elementFocusedIndex = maxCardId;
                        }

                        CardFocusState.ChangeCardFocus(_elementFocusedIndex);
                        _homeMenuView?.SetShouldRender();
                        StateHasChanged();

                        return new ValueTask<bool>(true);
                    }
                    break;
                // Example with 5 cards: focus 5 becomes 6, which exceeds maxCardId, so it wraps to
                // 1. The card count comes from the search view whenever non-blank search text is
                // present.
                case "ArrowRight":
                    if (args.CtrlKey && _homeMenuView != null)
                    {
                        var maxCardId = _homeMenuView.TotalNumberOfCards;

                        if (!string.IsNullOrWhiteSpace(_searchedText) && _searchMenuView != null)
                        {
                            maxCardId = _searchMenuView.TotalNumberOfCards;
                        }

                        _elementFocusedIndex++;
                        if (_elementFocusedIndex > maxCardId)
                        {
                            _elementFocusedIndex = 1;
                        }

                        CardFocusState.ChangeCardFocus(_elementFocusedIndex);
                        _homeMenuView?.SetShouldRender();
                        StateHasChanged();

                        return new ValueTask<bool>(true);
                    }
                    break;
                // Runs whatever click action the focused card registered in CardFocusState; Enter
                // still returns true when no action is set.
                case "Enter":
                    if (CardFocusState.GetOnClick() is Action act)
                    {
                        act();

                    }
                    return new ValueTask<bool>(true);
            }

            return new ValueTask<bool>(false);
        }

        /// <summary>
        /// Escape closes the app-bar menu. The handler does nothing before the menu reference is
        /// captured and ignores repeated key events.
        /// </summary>
        private async Task HandleKeyUp(KeyboardEventArgs obj)
        {
            if (_appBarMenu == null || obj.Repeat) return;

            if (obj.Key == "Escape")
            {
                await _appBarMenu.CloseMenuAsync();
            }
        }

        /// <summary>
        /// Card focus 0 takes focus away from every card while the search field takes keyboard
        /// focus.
        /// </summary>
        public void OpenSearchField()
        {
            CardFocusState.ChangeCardFocus(0);
            _workflowSearchField?.FocusSearchField();
            StateHasChanged();
        }

        /// <summary>
        /// Clears the search text first. On Sm screens, or on Xs screens when the change did not
        /// come from Ctrl+arrow drawer navigation, the drawer is toggled. This happens even when
        /// the view does not change, because the same-view return comes after the toggle.
        /// </summary>
        private async void ChangeView(HomeViewState view)
        {
            _searchedText = string.Empty;

            var breakpoint = await BrowserViewportService.GetCurrentBreakpointAsync();

            if (breakpoint == Breakpoint.Sm || (breakpoint == Breakpoint.Xs && !_usingDrawerNavigation))
            {
                DrawerToggle();
                await InvokeAsync(StateHasChanged);
            }

            _usingDrawerNavigation = false;

            if (view == _viewState)
            {
                return;
            }

            _viewState = view;

            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// A non-blank stored text makes the Ctrl+Left/Right card count come from the search view
        /// instead of the home menu view.
        /// </summary>
        private void OnSearchTextChanged(string searchedText)
        {
            if (_searchedText.Equals(searchedText))
            {
                return;
            }

            _searchedText = searchedText;
        }

        private void OnSearchFieldOpen()
        {
            _searchFieldOpen = !_searchFieldOpen;
        }

        /// <summary>
        /// Marks the home menu view for re-rendering and stores the menu model, then re-renders
        /// through InvokeAsync so an event raised off the renderer's context is marshalled onto it.
        /// </summary>
        private async void OnContextualMenuOpened(object? sender, ContextualMenuOpenViewEventArgs e)
        {
            _homeMenuView?.SetShouldRender();
            _currentContextMenuModel = e.ViewModel.ToSome();
            await InvokeAsync(StateHasChanged);
        }

        private void OnPreferenceUpdated(object? sender, PreferencesUpdatedEventArgs e)
        {
            // The message is HTML-encoded before it is shown, so markup in it is displayed as
            // text.
            Snackbar.Configuration.PositionClass = "mud-snackbar-location-bottom-right";
            Snackbar?.Add(System.Web.HttpUtility.HtmlEncode(e.Message), Severity.Info);
        }

        private void OnOpenInboxView(object? sender, TransitionedToInboxViewEventArgs e)
        {
            // The inbox id is stored in the shared ViewInjector before the dialog is shown with an
            // empty title and no close button.
            ViewInjector.SetInboxInfo(e.InboxId);

            var options = new DialogOptions { CloseButton = false };

            DialogService.Show<InboxDialog>(string.Empty, options);
        }

        private void OnOpenOfflineView(object? sender, EventArgs __)
        {
            ChangeView(HomeViewState.Offline);
        }

        private void OnOpenPreferenceView(object? sender, EventArgs __)
        {
            ChangeView(HomeViewState.Preference);
        }

        private async void OnTransitionToLoginView(object? sender, EventArgs __)
        {
            await InvokeAsync(() => NavigationManager.Navigate("login"));
        }

        /// <summary>
        /// Shared by both view models' PropertyChanged. A home menu view that has switched its own
        /// rendering off is re-enabled first, so the re-render that follows also reaches it.
        /// </summary>
        private async void OnStateChanged(object? sender, EventArgs __)
        {
            if (_homeMenuView is { ShouldRenderHomeMenuView: false })
            {
                _homeMenuView?.SetShouldRender();
            }

            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// The execution start info is stored before navigating, inside one InvokeAsync call, so
        /// both steps run in order on the renderer's context.
        /// </summary>
        private async void OnStartExecution(object? sender, TransitionedToExecutionViewEventArgs e)
        {
            await InvokeAsync(() =>
            {
                ViewInjector.SetExecutionStartInfo(new Presenter.Execution.ExecutionStartInfo(e.ExecutionId, e.InboxId));
                NavigationManager.Navigate($"execution/{e.ExecutionId}");
            });
        }

        /// <summary>
        /// Resets drawer focus to the first menu and card focus to the first card before logging
        /// out.
        /// </summary>
        private void Logout()
        {
            HomeViewDrawerMenuFocusState.ChangeMenuFocus(0);
            CardFocusState.ChangeCardFocus(1);
            _homeNavViewModel?.LogOut();
        }

        /// <summary>
        /// The null checks cover disposal before OnInitializedAsync has assigned the view models,
        /// and before the first render has opened a key connection.
        /// </summary>
        public void Dispose()
        {
            if (_viewModel is not null)
            {
                _viewModel.PropertyChanged -= OnStateChanged;
                _viewModel.TransitionedToExecutionView -= OnStartExecution;
                _viewModel.TransitionedToLoginView -= OnTransitionToLoginView;
                _viewModel.TransitionedToOfflineView -= OnOpenOfflineView;
                _viewModel.TransitionedToPreferenceView -= OnOpenPreferenceView;
                _viewModel.TransitionedToInboxView -= OnOpenInboxView;
                _viewModel.PreferencesUpdated -= OnPreferenceUpdated;
                _viewModel.ContextualOpened -= OnContextualMenuOpened;
            }

            if (_homeNavViewModel is not null)
            {
                _homeNavViewModel.TransitionedToLoginView -= OnTransitionToLoginView;
                _homeNavViewModel.PropertyChanged -= OnStateChanged;
            }

            if (_connectionId != null)
            {
                KeyEventService.Disconnect(_connectionId!.Value);
            }
        }

        private void OnChangeLanguage()
        {
            StateHasChanged();
        }
    }
}
