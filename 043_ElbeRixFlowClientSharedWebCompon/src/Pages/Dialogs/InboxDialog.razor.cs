/*
 * Code-behind for the inbox dialog. It casts the injected inbox view to its view model, subscribes
 * to the view model's events to re-render, navigate to login or execution, or close the dialog,
 * and subscribes to window size changes. After the first render it imports a script module that
 * sets a body CSS class and registers this component for keyboard events in the inbox scope. Its
 * key handler drives search, calendar, sort-mode tabs and item focus on the child inbox view.
 * DisposeAsync undoes the event subscriptions, restores the body class and releases each
 * registration.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Interfaces;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Home;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs
{
    public partial class InboxDialog : ComponentBase, IAsyncDisposable, IKeyListener
    {
        /// <summary>
        /// Stays empty until the first render imports the module; DisposeAsync restores the body
        /// class only when it holds a value.
        /// </summary>
        private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();

        /// <summary>
        /// Null-checked before every use, so the keyboard actions that touch it do nothing while it
        /// is unset.
        /// </summary>
        private InboxView _inboxView;

        private MudTextField<string> _searchTextField;
        /// <summary>
        /// Both class names start hidden and are swapped by ToggleSearchField.
        /// </summary>
        private string _searchFieldAnimation = "searchTextFieldHide";
        private string _searchFieldAnimationContainer = "searchTextFieldHide";
        private string SearchBarStyleInbox => "color: #707070; background-color: white; border-radius: 5px; border-color: gray; height: 40px; padding-right: 38px";
        /// <summary>
        /// Starts false, so the first SetBodyCss call sends "hide"; it is then flipped, so the call
        /// in DisposeAsync sends "show".
        /// </summary>
        private bool _isBodyCss;
        private string BodyCss => _isBodyCss ? "show" : "hide";

        [Inject]
        private KeyEventService KeyEventService { get; set; }
        [Inject]
        private WindowSizeManagerService SizeManager { get; set; }
        [Inject]
        private IJSRuntime Js { get; set; }
        [Inject]
        private IInboxStrings InboxStrings { get; set; }
        [Inject]
        private IViewInjector ViewInjector { get; set; }
        [Inject]
        private INavigationManager NavigationManager { get; set; }
        [Inject]
        private IInboxView InboxView { get; set; }

        [Parameter]
        public EventCallback<bool> OnSearchFieldOpen { get; set; }

        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; }
        
        private InboxViewModel _viewModel;
        private Action _debounce;
        /// <summary>
        /// Kept so DisposeAsync can disconnect from the key event service.
        /// </summary>
        private Guid? _connectionId;
        /// <summary>
        /// Returned by the size manager's Subscribe and passed back to Unsubscribe in DisposeAsync.
        /// </summary>
        private Guid? _token;
        private DotNetObjectReference<InboxDialog> _currentComponentReference;
        /// <summary>
        /// One-based index of the focused inbox item; 0 means no item is focused yet.
        /// </summary>
        private int _focusItemId = 0;
        private int _focusTabId = 0;
        private bool _searchFieldOpen = false;
        /// <summary>
        /// Set by ToggleSearchField and consumed after the next render, once the text field can be
        /// focused.
        /// </summary>
        private bool _shouldFocusSearchField = false;

        protected override async Task OnInitializedAsync()
        {
            // we try to avoid casting to an implementation, but this can't be avoided because
            // this view has our tightest coupling to the view model and try-catch around a switch/if
            // would be worse
            _viewModel = (InboxViewModel) InboxView;
            // Each handler attached here is detached in DisposeAsync.
            _viewModel.PropertyChanged += StateChanged;
            _viewModel.TransitionedToLogin += TransitionedToLoginView;
            _viewModel.TransitionedToExecution += StartExecution;
            _viewModel.ClosedInbox += CloseInboxRequested;

            _token = SizeManager.Subscribe(OnSizeChange);

            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _module = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/ShowBodyScroll.js");

                if (_module.TryGetValue(out var js))
                {
                    // The first call sends "hide", because _isBodyCss is still false at this
                    // point.
                    await js.InvokeAsync<bool>("SetBodyCss", "webClientBody", BodyCss);
                    _currentComponentReference = DotNetObjectReference.Create(this);
                    // Flipped so that DisposeAsync sends the opposite class.
                    _isBodyCss = !_isBodyCss;
                }
                // The listener is registered only once, on the first render.
                _connectionId = KeyEventService.Connect(this, Services.KeyScopes.Inbox);
                ((IMudStateHasChanged)MudDialog).StateHasChanged();
            }

            // Focusing happens after render because the field reference may not exist when the
            // toggle runs.
            if (_shouldFocusSearchField && _searchTextField != null)
            {
                await _searchTextField.FocusAsync();
                _shouldFocusSearchField = false;
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        public ValueTask<bool> OnKeyDown(KeyboardEventArgs args, int id = -1)
        {
            // Auto-repeated key presses are ignored but still reported as handled.
            if (args.Repeat) return new ValueTask<bool>(true);

            // Records the item id from the caller unless a sort or search change just happened. In
            // that case it only clears the flag, so the focus reset done there is not overwritten.
            if (id != -1 && _inboxView != null && !_inboxView.SortModeChanged) 
            {
                _focusItemId = id;
            }
            else if( _inboxView != null )
            {
                _inboxView.SortModeChanged = false;
            }

            // Single-character keys are lowercased so Shift and Caps Lock do not matter, while
            // named keys such as "ArrowLeft" keep their casing.
            switch (args.Key.Length == 1 ? args.Key.ToLower() : args.Key)
            {
                case "f":
                    // The search shortcut needs both Ctrl and Alt.
                    if (!args.AltKey || !args.CtrlKey) break;
                    ToggleSearchField();
                    break;
                case "c":
                    if (!args.AltKey || !args.CtrlKey) break;
                    ToggleCalendar();
                    break;
                case "ArrowLeft":
                    if (!args.CtrlKey) break;
                    SwitchFilter(false);
                    break;
                case "ArrowRight":
                    if (!args.CtrlKey) break;
                    SwitchFilter(true);
                    break;
                case "ArrowUp":
                    if (!args.CtrlKey) break;
                    SwitchFocusedInboxItem(-1);
                    break;
                case "ArrowDown":
                    if (!args.CtrlKey) break;
                    SwitchFocusedInboxItem(1);
                    break;
                case "Escape":
                    // Escape cancels the dialog whatever modifiers are held.
                    CloseDialog();
                    break;
            }

            return new ValueTask<bool>(true);
        }

        private void CloseDialog()
        {
            // Cancelling differs from Cancel() below, which closes with an Ok(true) result.
            MudDialog.Cancel();
        }

        private string TitleContainerStyle(string style)
        {
            // Appends "Open" or "Closed" to the given base style name.
            if (_searchFieldOpen) return style + "Open";
            else return style + "Closed";
        }
        private void ToggleSearchField()
        {
            _searchFieldOpen = !_searchFieldOpen;

            _searchFieldAnimationContainer = _searchFieldOpen ? "searchTextFieldInboxContainer" : "searchTextFieldHide";
            _searchFieldAnimation = _searchFieldOpen ? "searchTextFieldInbox" : "searchTextFieldHide";
            _shouldFocusSearchField = true;

            // The search text is cleared both when the field opens and when it closes.
            if( _viewModel != null )_viewModel.SearchText = string.Empty;

            ((IMudStateHasChanged)MudDialog).StateHasChanged();
            // This early focus attempt is not awaited; OnAfterRenderAsync retries through
            // _shouldFocusSearchField.
            if (_searchFieldOpen) _searchTextField?.FocusAsync();
        }

        private void OnSizeChange(Breakpoint breakpoint)
        {
            // Extra dialog re-render happens only at the Xs breakpoint on a non-mobile layout.
            if (breakpoint == Breakpoint.Xs && !SizeManager.IsMobile)
            {
                ((IMudStateHasChanged)MudDialog).StateHasChanged();
            }
            // InvokeAsync moves the re-render onto the renderer's context, since the size callback
            // may arrive outside it.
            InvokeAsync(StateHasChanged);
        }

        private void ToggleCalendar()
        {
            if (_viewModel != null)
            {
                _viewModel.ShowCalendar = !_viewModel.ShowCalendar;
                // Executing the state change command applies the toggled calendar flag.
                _viewModel.StateChangeCommand.Execute(null);
            }
        }

        public void SwitchFilter(bool right)
        {
            if (_inboxView == null || _inboxView.ViewModel == null) return;

            if (right)
            {
                _inboxView.SetInboxSortMode(SwitchSortModeRight(_inboxView.ViewModel.SortMode));
            }
            else
            {
                _inboxView.SetInboxSortMode(SwitchSortModeLeft(_inboxView.ViewModel.SortMode));
            }
            // The tab id is read after the sort mode is applied, so it equals the new mode's enum
            // value. The item focus is reset so that the next Ctrl+ArrowDown lands on item 1.
            _focusTabId = (int)_inboxView.ViewModel.SortMode;
            _focusItemId = 0;

            // The returned task is not awaited.
            _inboxView.FocusTab(_focusTabId).CatchAndLog();
        }

        public void SwitchFocusedInboxItem(int value)
        {
            if (_inboxView == null) return;
            // Wraps around the list, for example with 5 items: from 1, ArrowUp gives 0 and then 5;
            // from 5, ArrowDown gives 6 and then 1. With no items the result is 0 going up and 1
            // going down.
            _focusItemId += value;

            if (_focusItemId < 1)
            {
                _focusItemId = _inboxView.TotalNumberOfInboxItems;
            }
            else if (_focusItemId > _inboxView.TotalNumberOfInboxItems)
            {
                _focusItemId = 1;
            }

            _inboxView.FocusItem(_focusItemId).CatchAndLog();
        }

        /// <summary>
        /// Cycles ByDueDate to ByTitle, ByTitle to ById, and ById back to ByDueDate through the
        /// default arm; None and null go to ByDueDate.
        /// </summary>
        private static InboxSortMode SwitchSortModeRight(InboxSortMode? input) => input switch
        {
            InboxSortMode.None => InboxSortMode.ByDueDate,
            InboxSortMode.ByDueDate => InboxSortMode.ByTitle,
            InboxSortMode.ByTitle => InboxSortMode.ById,
            InboxSortMode.ByCreatedDate => InboxSortMode.ByTitle,
            _ => InboxSortMode.ByDueDate,
        };

        /// <summary>
        /// Reverse cycle: ById to ByTitle, ByTitle to ByDueDate, and ByDueDate to ById; None and
        /// null fall back to ByDueDate.
        /// </summary>
        private static InboxSortMode SwitchSortModeLeft(InboxSortMode? input) => input switch
        {
            InboxSortMode.ById => InboxSortMode.ByTitle,
            InboxSortMode.ByTitle => InboxSortMode.ByDueDate,
            InboxSortMode.ByDueDate => InboxSortMode.ById,
            InboxSortMode.ByCreatedDate => InboxSortMode.ById,
            _ => InboxSortMode.ByDueDate
        };

        private async void StateChanged(object b, EventArgs _)
        {
            // Re-renders through InvokeAsync because view model events may be raised outside the
            // renderer's context.
            await InvokeAsync(StateHasChanged);
        }

        private async void TransitionedToLoginView(object b, EventArgs _)
        {
            await InvokeAsync(() =>
            {
                NavigationManager.Navigate("login");
            });
        }

        private async void StartExecution(object b, TransitionedToExecutionViewEventArgs e)
        {
            await InvokeAsync(() =>
            {
                // The execution start info is stored before navigating to execution/{id}.
                ViewInjector.SetExecutionStartInfo(new ExecutionStartInfo(e.ExecutionId, e.InboxId));
                NavigationManager.Navigate($"execution/{e.ExecutionId}");
            });
        }

        private void CloseInboxRequested(object sender, EventArgs e)
        {
            // A close requested by the view model ends the dialog with Ok(true), unlike Escape,
            // which cancels it.
            Cancel();
        }

        private void DebounceSearch()
        {
            if (_inboxView != null)
            {
                // Flags the change so the next OnKeyDown with an item id leaves _focusItemId at 0.
                _inboxView.SortModeChanged = true;
            }

            _focusItemId = 0;

            // The debounced wrapper is built once and reused, so successive searches go through
            // the same debounced action rather than each getting a new one.
            if (_debounce == null)
            {
                _debounce = Debounce();
            }

            _debounce();
            
            Action Debounce()
            {
                return ((Action)(() =>
                {
                    _viewModel?.StateChangeCommand.Execute(null);
                }))
                .Debounce(250);
            }
        }

        private void Cancel()
        {
            MudDialog.Close(DialogResult.Ok(true));
        }

        public async ValueTask DisposeAsync()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= StateChanged;
                _viewModel.TransitionedToLogin -= TransitionedToLoginView;
                _viewModel.TransitionedToExecution -= StartExecution;
                _viewModel.ClosedInbox -= CloseInboxRequested;
            }

            // Runs only if the module was imported.
            if(_module.TryGetValue(out var module))
            {
                // Sends the class opposite to the one set after the first render.
                await module.InvokeAsync<bool>("SetBodyCss", "webClientBody", BodyCss);
                await module.DisposeAsync();
                // Clearing the module keeps a second dispose from repeating the JS calls on a
                // disposed module.
                _module = Actually.No<IJSObjectReference>();
                _isBodyCss = !_isBodyCss;
            }

            if (_token.HasValue)
            {
                SizeManager.Unsubscribe(_token.Value);
            }
            
            if (_connectionId.HasValue)
            {
                KeyEventService.Disconnect(_connectionId.Value);
            }

            // The reference is released and cleared, so a repeated dispose does nothing here.
            _currentComponentReference?.Dispose();
            _currentComponentReference = null;
        }
    }
}
