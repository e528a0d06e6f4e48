/*
 * Hosts a running workflow execution as a Blazor page. Whenever the ExecutionId parameter changes,
 * it builds a view model through ExecutionFactory, subscribes to that model's events and turns
 * them into navigation, MudBlazor dialogs and snackbars. Keyboard shortcuts arrive through
 * KeyEventService in OnKeyDown. Scanner wedge characters arrive from a JavaScript keyboard
 * listener in OnKeyboardValue and pass through the wedge scanner into the current user step. The
 * layout helpers work out grid spans and inline styles from four things: whether pinned steps
 * exist, whether one is open, half-screen mode and the expand flag. JS modules are imported on the
 * first render, and DisposeAsync undoes every subscription, JS object and key connection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Execution.Scanning;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Presenter.ViewModels.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;
using System.ComponentModel;
using System.Web;
using ElbeRix.Flow.Client.Presenter.Login;
using MudBlazor.Utilities;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Grid;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution;

public partial class Execution : ComponentBase, IAsyncDisposable, IKeyListener
{
    [Inject]
    private ExecuteOnlyState ExecuteOnlyState { get; set; } = null!;
    [Inject]
    private IUserStepExpandedProvider UserStepExpandedProvider { get; set; } = null!;
    [Inject] 
    private IDialogViewer DialogViewer { get; set; } = null!;
    [Inject] 
    private ISnackbar Snackbar { get; set; } = null!;
    [Inject]
    private IViewInjector ViewInjector { get; set; } = null!;
    [Inject] 
    private IJSRuntime Js { get; set; } = null!;
    [Inject] 
    private IDialogService DialogService { get; set; } = null!;
    [Inject]
    private IColorHelper ColorHelper { get; set; } = null!;
    /// <summary>
    /// Resizes are subscribed through SizeManager, while the current width is read through this
    /// property; both are injected as the same WindowSizeManagerService type.
    /// </summary>
    [Inject]
    private WindowSizeManagerService ResizeListener { get; set; } = null!;
    [Inject] 
    private INavigationManager NavigationManager { get; set; } = null!;
    [Inject] 
    private KeyEventService KeyEventService { get; set; } = null!;
    [Inject] 
    private WindowSizeManagerService SizeManager { get; set; } = null!;
    [Inject]
    private ExecutionFactory ExecutionFactory { get; set; } = null!;

    /// <summary>
    /// Holds the id the current view model was built for. Because it starts at Guid.Empty, a
    /// parameter of Guid.Empty never triggers a load, while any other id loads once.
    /// </summary>
    private Guid _loadedExecutionId = Guid.Empty;
    [Parameter]
    public Guid ExecutionId { get; set; }

    /// <summary>
    /// Obtained once in OnInitialized; it turns single characters into a scanned value only when
    /// ReceiveKeyEvent yields one.
    /// </summary>
    private IWedgeScannerListener? _wedgeScanner;
    /// <summary>
    /// Passed to the JS keyboard listener so it can call OnKeyboardValue back. It is created on the
    /// first render and released in DisposeAsync.
    /// </summary>
    private DotNetObjectReference<Execution>? _currentComponentReference;
    /// <summary>
    /// Stays empty until the first render imports the body-scroll module, so ScrollbarVisibility
    /// does nothing before then.
    /// </summary>
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
    private IMaybe<IJSObjectReference> _keyBoardListenerModule = Actually.No<IJSObjectReference>();
    private IJSObjectReference? _keyBoardListenerInstance;
    /// <summary>
    /// Null means the listener has never been initialized, so the first comparison against true or
    /// false always differs and triggers setup.
    /// </summary>
    private bool? _keyBoardListenerKeyboardMode;
    private ExecutionViewModel? _viewModel;
    private PinnedSteps? _pinnedSteps;
    private bool _shouldExpand = false;
    private bool _showing = true;
    /// <summary>
    /// Pixel width of the collapsed pinned-step strip, used in the calc() styles below; it matches
    /// the 80px max-width in PinnedStepContainerStyle.
    /// </summary>
    private int _pinnedStepsSize = 80;
    /// <summary>
    /// Id returned by KeyEventService.Connect, kept for Disconnect in DisposeAsync.
    /// </summary>
    private Guid? _connectionId;
    /// <summary>
    /// Subscription token from SizeManager, kept for Unsubscribe in DisposeAsync.
    /// </summary>
    private Guid? _token;
    /// <summary>
    /// Gives 12 only when the expand flag is set and the current user step holds a grid or
    /// calendar; every other case, including no view model, gives 8.
    /// </summary>
    private int ColSpan => _shouldExpand && _viewModel != null && _viewModel.UserStepViewModel.TryGetValue(out var viewModel) && viewModel.ContainsGridOrCalendar() ? 12 : 8;
    /// <summary>
    /// Counts as busy while no view model exists yet, or while either the view model or a joined
    /// step reports busy.
    /// </summary>
    private bool IsBusy => _viewModel == null || _viewModel.IsBusy || GetJoinedStep().TryGetValue(out var joinStepViewModel) && joinStepViewModel.IsBusy;
    private bool HasPinnedOpen => GetPinned().TryGetValue(out var pinnedStepViewModel) && pinnedStepViewModel.IsOpen;
    private bool HasPinnedSteps => _viewModel?.PinnedSteps.Any() ?? false;

    /// <summary>
    /// Returns an empty maybe instead of null when no view model is loaded; GetUserStep and
    /// GetJoinedStep follow the same pattern.
    /// </summary>
    private IMaybe<PinnedStepViewModel> GetPinned()
    {
        return _viewModel != null ? _viewModel.CurrentPinnedStep : Actually.No<PinnedStepViewModel>();
    }
    private IMaybe<UserStepViewModel> GetUserStep()
    {
        return _viewModel != null ? _viewModel.UserStepViewModel : Actually.No<UserStepViewModel>();
    }

    private IMaybe<JoinStepViewModel> GetJoinedStep()
    {
        return _viewModel != null ? _viewModel.JoinStepViewModel : Actually.No<JoinStepViewModel>();
    }

    /// <summary>
    /// Empty when there is no view model or no transition view model; Otherwise flattens the nested
    /// maybe into one.
    /// </summary>
    private IMaybe<string> ProgressMessage => _viewModel == null ? Actually.No<string>() : _viewModel.TransitionViewModel.Select(x => x.ProgressMessage).Otherwise(Actually.No<string>());

    /// <summary>
    /// Runs once per component instance, before any parameters load, so resize events are
    /// subscribed for the whole lifetime.
    /// </summary>
    protected override void OnInitialized()
    {
        _wedgeScanner = ViewInjector.GetWedgeScannerListener();
        _token = SizeManager.Subscribe(ResizeListenerOnResized);
        base.OnInitialized();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Reloads only on a real id change, so re-renders that set the same parameter keep the
        // existing view model.
        if (_loadedExecutionId != ExecutionId)
        {
            // Detaches the old model's handlers first, so a discarded model can no longer navigate
            // or open dialogs.
            UnregisterViewModelEvents();
            // The job info is set before the view model is created.
            ViewInjector.SetExecutionJobInfo(ExecutionId);
            await OnInitialize();
            // Recorded even when OnInitialize fell back to navigating home, because OnInitialize
            // swallows its own exceptions.
            _loadedExecutionId = ExecutionId;
        }
        await base.OnParametersSetAsync();
    }

    private async Task OnInitialize()
    {
        // Any exception from creation or subscription sends the user to the root path instead of
        // leaving a half-built page.
        try
        {
            _viewModel = await ExecutionFactory.Create();

            // Subscribe to property changed events, so we may refresh.
            _viewModel!.PropertyChanged += OnPropertyChanged;
            _viewModel.TransitionedToSubworkflow += OnTransitionedToSubWorkflow;
            _viewModel.TransitionedToSubTaskDialog += OnTransitionedToSubTaskDialog;
            _viewModel.TransitionedToPreviousView += OnTransitionedToPreviousView;
            _viewModel.TransitionedToExecutionDoneView += OnTransitionedToExecutionDoneView;
            _viewModel.TransitionedToHomeView += TransitionedToHomeView;
            _viewModel.TransitionedToLinkedWorkflow += TransitionedToLinkedExecution;
            _viewModel.TransitionedToGridAddRowDetailView += TransitionedToGridAddRowDetailView;
            _viewModel.TransitionedToListSelectionView += TransitionedToListSelectionView;
            _viewModel.TransitionedToSignatureView += TransitionedToSignatureView;
            _viewModel.TransitionedToAnnotationView += TransitionedToAnnotationView;
            _viewModel.DisplayCheckpoint += OnDisplayCheckpoint;

            if (_viewModel?.UserStepViewModel.TryGetValue(out var userstepValue) == true)
            {
                // The expand state is stored per user step identifier, so a step keeps the layout
                // the user last chose.
                _shouldExpand = UserStepExpandedProvider.IsExpanded(userstepValue.UserStepIdentifier);
                this.StateHasChanged();
            }
            // Pushes the current browser width into the view model right away, instead of waiting
            // for the first resize event.
            ScreenSizeChanged(ResizeListener.LatestBrowserWidth);
        }
        catch
        {
            NavigationManager.Navigate(string.Empty);
        }
    }

    /// <summary>
    /// Used by Ctrl+Enter; it does nothing when no user step is present.
    /// </summary>
    private void NavigateToNextUserStep()
    {
        if (GetUserStep().TryGetValue(out var userStep))
        {
            userStep.ClickDefaultUserStepButton();
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The modules and the .NET reference are created only once, after the first render, when
        // JS interop is available.
        if (firstRender)
        {
            _module = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/ShowBodyScroll.js");

            _keyBoardListenerModule = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/KeyboardListener.js");
            _currentComponentReference = DotNetObjectReference.Create(this);
            // Registers this component as an IKeyListener so OnKeyDown receives key events.
            _connectionId = KeyEventService.Connect(this, 1);
        }
        // The listener is told whether the scanner wedge works in keyboard mode. It is set up
        // again whenever that flag changes, for example once the view model has loaded.
        var keyboardMode = _viewModel?.WedgeListenerMode == ScannerWedgeListenerMode.Keyboard;
        if (_keyBoardListenerModule.TryGetValue(out var module) && _keyBoardListenerKeyboardMode != keyboardMode)
        {
            // Taken over before the awaits, so a render that overlaps them does not set it up twice.
            _keyBoardListenerKeyboardMode = keyboardMode;
            // The field is cleared before the awaits, so DisposeAsync running in between cannot
            // dispose the same instance a second time.
            if (_keyBoardListenerInstance is { } previousInstance)
            {
                _keyBoardListenerInstance = null;
                await previousInstance.InvokeVoidAsync("dispose");
                await previousInstance.DisposeAsync();
            }
            // The returned JS object is kept so it can be disposed when the mode changes or the
            // component goes away.
            _keyBoardListenerInstance = await module.InvokeAsync<IJSObjectReference>("initialize", new object?[] { _currentComponentReference, keyboardMode });
        }
        // read this here for the first time because the property
        // might not be set yet when the component is initialized.
        if (_viewModel != null && _viewModel.UserStepViewModel.TryGetValue(out var userStepViewModel))
        {
            // The flag is updated here without requesting a render, so the new value shows on the
            // next render.
            _shouldExpand = UserStepExpandedProvider.IsExpanded(userStepViewModel.UserStepIdentifier);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// The command gets DialogViewer as its parameter and runs only when CanExecute allows it.
    /// </summary>
    private void Quit()
    {
        if (_viewModel != null && _viewModel.QuitCommand.CanExecute(null))
        {
            _viewModel.QuitCommand.Execute(DialogViewer);
        }
    }

    public ValueTask<bool> OnKeyDown(KeyboardEventArgs args, int id = -1)
    {
        // Auto-repeated keydowns are ignored and reported as unhandled.
        if (args.Repeat)
        {
            return new ValueTask<bool>(false);
        }
        // Single-character keys are lowercased, so "Q" and "q" both match; named keys such as
        // "Enter" stay as they are.
        var keyCode = args.Key.Length == 1 ? args.Key.ToLower() : args.Key;
        switch (keyCode)
        {
            // Ctrl+Alt+Q quits, but only for Worker users; for other users it falls through to
            // default and is not handled.
            case "q" when args is { CtrlKey: true, AltKey: true } && _viewModel?.UserType == UserType.Worker:
            {
                Quit();
                return new ValueTask<bool>(true);
            }
            case "h" when args is { CtrlKey: true, AltKey: true } && _viewModel?.UserType == UserType.Worker:
            {
                // The key is reported as handled even when pausing is not currently allowed.
                if (_viewModel.PauseCommand.CanExecute(null))
                {
                    _viewModel.PauseCommand.Execute(null);
                }
                return new ValueTask<bool>(true);
            }
            case "Enter" when args.CtrlKey:
            {
                NavigateToNextUserStep();
                return new ValueTask<bool>(true);
            }
            default:
                return new ValueTask<bool>(false);
        }
    }

    /// <summary>
    /// Runs the view model command with a MeasureSpec for the width, then re-renders so the
    /// width-dependent layout updates.
    /// </summary>
    private void ScreenSizeChanged(int width)
    {
        _viewModel?.SetMeasureSpecsCommand.Execute(new MeasureSpec(width));
        this.StateHasChanged();
    }

    private async Task ScrollbarVisibility(bool show)
    {
        // Nothing can happen before the first render imports the module.
        if (_module.IsNone())
        {
            return;
        }
        if (_module.TryGetValue(out var module) && ((show && !HasPinnedOpen) || (!show || show && HasPinnedOpen && !SizeManager.IsMobile)))
        {
            // JS is called only when the wanted state differs from the last one applied. Because
            // _showing starts true, a first call with true makes no call.
            if (_showing != show)
            {
                await module.InvokeAsync<bool>("SetBodyCss", "webClientBody", show ? "show" : "hide");
                _showing = show;
            }
        }
    }

    /// <summary>
    /// The breakpoint argument is unused; the width is read directly from the listener.
    /// </summary>
    private void ResizeListenerOnResized(Breakpoint breakpoint)
    {
        ScreenSizeChanged(ResizeListener.LatestBrowserWidth);
    }

    /// <summary>
    /// async void because it is an event handler; InvokeAsync moves the re-render onto the
    /// renderer's context, since the event may be raised elsewhere.
    /// </summary>
    private async void OnPropertyChanged(object? _, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ExecutionViewModel.UserStepViewModel) && _viewModel != null && _viewModel.UserStepViewModel.TryGetValue(out var userstepValue))
        {
            _shouldExpand = UserStepExpandedProvider.IsExpanded(userstepValue.UserStepIdentifier);
            // Tells the pinned steps component, when present, that the user step has been
            // replaced.
            _pinnedSteps?.UserStepUpdated();
        }
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Navigating to the same page with a new id makes OnParametersSetAsync load a new view model.
    /// </summary>
    private void OnTransitionedToSubWorkflow(object? _, TransitionedToSubworkflowExecutionViewEventArgs e)
    {
        ViewInjector.SetExecutionJobInfo(e.JobId);
        NavigationManager.Navigate($"execution/{e.JobId}");
    }

    /// <summary>
    /// Opens the sub-task dialog and waits for it to close. It then refreshes the matching sub-task
    /// list control, but only if the dialog was not canceled.
    /// </summary>
    private async void OnTransitionedToSubTaskDialog(object? _, TransitionedToErrandListViewEventArgs args)
    {
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Large,
            Position = DialogPosition.Center,
            FullWidth = true,
            NoHeader = true,
        };

        var parameters = new DialogParameters
        {
            { nameof(SubTaskDialog.ErrandListId), args.ErrandListId }
        };

        var dialog = await DialogService.ShowAsync<SubTaskDialog>(string.Empty, parameters, options);
        var result = await dialog.Result;
        // Stops if the view model or user step went away while the dialog was open, or if there is
        // no result.
        if (_viewModel is not {UserStepViewModel: var userstepMaybe} || !userstepMaybe.TryGetValue(out var userstep) || result is null)
        {
            return;
        }

        // Looks through every control in every row and takes the first sub-task list item whose
        // Identity equals the errand list id; no match leaves it null.
        var subTaskListItemViewModel = userstep.Rows.SelectMany(r => r.Controls).Where(c => c is SubTaskListItemViewModel).Cast<SubTaskListItemViewModel>()
            .FirstOrDefault(vm => vm.Identity.Equals(args.ErrandListId));
        if (!result.Canceled)
        {
            subTaskListItemViewModel?.RefreshCommand.Execute(null);
        }
    }

    private async void OnTransitionedToPreviousView(object? _, EventArgs __)
    {
        await InvokeAsync(() =>
        {
            NavigationManager.Backwards();
        });
    }

    /// <summary>
    /// Guests first get a call to the global JS function postExecutionDone and then go to
    /// "waiting"; every other user type goes to "execution-complete".
    /// </summary>
    private async void OnTransitionedToExecutionDoneView(object? _, EventArgs __)
    {
        if (_viewModel?.UserType is UserType.Guest)
        {
            await Js.InvokeVoidAsync("postExecutionDone");
            await InvokeAsync(() =>
            {
                NavigationManager.Navigate("waiting");
            });
        }
        else
        {
            await InvokeAsync(() =>
            {
                NavigationManager.Navigate("execution-complete");
            });
        }
    }
    
    /// <summary>
    /// Hands navigation to the root path to the renderer's context without awaiting it.
    /// </summary>
    private void TransitionedToHomeView(object? _, TransitionedToHomeViewEventArgs __)
    {
        InvokeAsync(() =>
        {
            NavigationManager.Navigate(string.Empty);
        });
    }
    private void TransitionedToLinkedExecution(object? _, TransitionedToLinkedExecutionEventArgs e)
    {
        // The navigation history is cleared before moving to the linked execution.
        NavigationManager.ResetHistory();
        ViewInjector.SetExecutionJobInfo(e.JobId);
        NavigationManager.Navigate($"execution/{e.JobId}");
    }

    /// <summary>
    /// Toggles the expand flag and stores it for the current user step, so OnInitialize,
    /// OnAfterRenderAsync and OnPropertyChanged read the same choice back later.
    /// </summary>
    private void ResizeUserStep()
    {
        _shouldExpand = !_shouldExpand;
        if (this._viewModel?.UserStepViewModel.TryGetValue(out var userStep) == true)
        {
            UserStepExpandedProvider.PutExpandState(userStep.UserStepIdentifier, _shouldExpand);
        }

        this.StateHasChanged();
    }

    private string GetExpandCollapseText()
    {
        // Follows ColSpan, not the raw flag. For a step with no grid or calendar, ColSpan stays 8
        // and the "expand" text shows even after toggling.
        return ColSpan != 12 ? _viewModel.Strings.ExpandUserStep : _viewModel.Strings.CollapseUserStep;
    }

    private string GetExpandCollapseIcon()
    {
        return ColSpan != 12 ? "expand" : "collapse";
    }

    private string GetColor()
    {
        // Picks a text colour that contrasts with the banner colour, with black as the banner
        // fallback.
        return ColorHelper.GetContrastRgbColor(_viewModel?.BannerColor.ToWebColor() ?? Presenter.Values.ColorCode.Black.ToWebColor());
    }

    /// <summary>
    /// Pairs with PinnedStepSize so the two always add up to a 12-column row. Open and half screen
    /// gives 7+5, open gives 9+3, pinned steps present but closed gives 11+1, and none gives 12+0.
    /// </summary>
    private int UserStepSize()
    {
        if(GetPinned().TryGetValue(out var pinned) && pinned.IsOpen)
        {
            if(_viewModel!.HalfScreen)
            {
                return 7;
            }
            else
            {
                return 9;
            }
        }

        return HasPinnedSteps ? 11 : 12;
    }

    private int PinnedStepSize()
    {
        if (GetPinned().TryGetValue(out var pinned) && pinned.IsOpen)
        {
            if (_viewModel!.HalfScreen)
            {
                return 5;
            }
            return 3;
        }
        return HasPinnedSteps ? 1 : 0;
    }

    private string UserStepContainerStyle()
    {
        // Without pinned steps, the user step takes the full width.
        if (!HasPinnedSteps)
        {
            return $"min-width: 100%;";
        }

        if (GetPinned().TryGetValue(out var pinned) && pinned.IsOpen)
        {
            return $"min-width: 70%;";
        }

        if (HasPinnedSteps && _shouldExpand)
        {
            // When expanded with a closed pinned strip, the user step fills all but the 80px
            // strip, giving calc(100% - 80px).
            return $"min-width: calc(100% - {_pinnedStepsSize}px)";
        }
        return $"min-width: 100%;";
    }

    private string PinnedStepContainerStyle()
    {
        if (GetPinned().TryGetValue(out var pinned) && pinned.IsOpen)
        {
            // An open pinned step gets 30% when expanded or half screen, otherwise calc(30% -
            // 80px).
            return $"position: relative !important; max-width: {((_shouldExpand || _viewModel!.HalfScreen) ? "30%" : $"calc(30% - {_pinnedStepsSize}px)")}";
        }
        // A closed pinned strip is capped at 80px and is positioned relatively only while
        // expanded.
        return $"{(_shouldExpand ? "position: relative;" : string.Empty)} max-width: 80px; min-width: 0";
    }

    /// <summary>
    /// The desktop span for the user step: 6 when a pinned step is open in half screen, 8 when one
    /// is open, 11 when pinned steps are all closed, and 12 when there are none.
    /// </summary>
    private int GetUserStepColSpan()
    {
        if (GetPinned().TryGetValue(out var pinned) && pinned.IsOpen)
        {
            if (_viewModel!.HalfScreen)
            {
                return 6;
            }
            return 8;
        }
        return HasPinnedSteps ? 11 : 12;
    }

    private int GetMobilePinnedStepColSpan()
    {
        if (GetPinned().TryGetValue(out var pinned) && pinned.IsOpen)
        {
            return 12;
        }
        // On mobile, pinned steps take a whole row whenever any exist, whether open or not.
        return HasPinnedSteps ? 12 : 0;
    }

    private string TextColorStyle => $"color: {GetColor()}";
    private string ButtonStyle => $"color: {GetColor()}; margin: 2px; padding: 8px !important;";
    private string BannerColorStyle => $"background-color: {_viewModel?.BannerColor.ToWebColor() ?? Presenter.Values.ColorCode.Black.ToWebColor()};";
    private string UserStepStyle(bool isPinned)
    {
        // An open pinned step removes the user step's right padding; otherwise the user step gets
        // a left padding of 10px.
        if (GetPinned().TryGetValue(out var pinnedStepViewModel) && pinnedStepViewModel.IsOpen)
        {
            return $"padding-right: 0;";
        }
        return $"padding-left: 10px;";
    }

    private string PinnedStepStyle(bool isPinned)
    {
        return GetPinned().TryGetValue(out var pinnedStepViewModel) && pinnedStepViewModel.IsOpen
            ? $"padding-right: 10px;" : $"padding-right: 0;";
    }

    /// <summary>
    /// Opens the add-row detail dialog for a grid row. Backdrop clicks and Escape are turned off,
    /// so the dialog closes only through its own result.
    /// </summary>
    private async void TransitionedToGridAddRowDetailView(object? _, TransitionedToGridAddRowDetailViewEventArgs args)
    {
        var parameters = new DialogParameters
        {
            { nameof(GridAddRowDetail.InstanceId), args.GridInstanceId },
            { nameof(GridAddRowDetail.RowId), args.GridRowId }
        };

        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Small,
            Position = DialogPosition.Center,
            FullWidth = true,
            BackdropClick = false,
            CloseOnEscapeKey = false
        };

        var dialog = await DialogService.ShowAsync<GridAddRowDetail>(string.Empty, parameters, options);
        var result = await dialog.Result;
        if (_viewModel is not { UserStepViewModel: var userstepMaybe } || !userstepMaybe.TryGetValue(out var userstep) || result is null)
        {
            return;
        }

        // Takes the first grid control whose InstanceId matches, and refreshes it only if the
        // dialog was not canceled.
        var gridViewModel = userstep.Rows.SelectMany(r => r.Controls).Where(c => c is GridTableViewModel).Cast<GridTableViewModel>()
            .FirstOrDefault(vm => vm.InstanceId.Equals(args.GridInstanceId));
        if (!result.Canceled)
        {
            gridViewModel?.RefreshCommand.Execute(null);
        }
    }

    private void TransitionedToSignatureView(object? _, TransitionedToSignatureViewEventArgs args)
    {
        var parameters = new DialogParameters
        {
            { nameof(SignatureDialog.InstanceId), args.InstanceId }
        };

        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Large,
            Position = DialogPosition.Center,
            FullWidth = true,
            BackdropClick = false,
            NoHeader = true
        };

        // Shown without waiting for a result, so nothing is refreshed here when it closes.
        DialogService.Show<SignatureDialog>(string.Empty, parameters, options);
    }

    private void TransitionedToAnnotationView(object? sender, IEither<TransitionedToCameraAnnotationViewEventArgs, TransitionedToGalleryFileAnnotationViewEventArgs> args)
    {
        var parameters = new DialogParameters();
        // A camera source always annotates as an image; a gallery file passes its own extension
        // type.
        args.Switch(
                cam =>
                {
                    parameters.Add(nameof(AnnotationDialog.CameraInstanceId), cam.InstanceId);
                    parameters.Add(nameof(AnnotationDialog.ExtensionType), FileExtensionType.Image);
                },
                gallery =>
                {
                    parameters.Add(nameof(AnnotationDialog.GalleryInstanceId), gallery.InstanceId);
                    parameters.Add(nameof(AnnotationDialog.ExtensionType), gallery.FileExtensionType);
                });

        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Large,
            Position = DialogPosition.Center,
            FullWidth = true,
            BackdropClick = false,
            NoHeader = true,
            CloseButton = false,
            CloseOnEscapeKey = true
        };

        DialogService.Show<AnnotationDialog>(string.Empty, parameters, options);
    }

    private void TransitionedToListSelectionView(object? _, TransitionedToListSelectionViewEventArgs args)
    {
        var parameters = new DialogParameters
        {
            { nameof(ListFullscreenDialog.InstanceId), args.InstanceId }
        };

        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Large,
            Position = DialogPosition.Center,
            FullWidth = true,
            CloseButton = false
        };

        // Shown without waiting for a result, and with no close button.
        DialogService.Show<ListFullscreenDialog>(string.Empty, parameters, options);
    }

    /// <summary>
    /// Titles render as h4 and body text as h5.
    /// </summary>
    private RenderFragment ToRenderFragment(string text, bool title) => title 
        ? RenderTitle(text)
        : RenderFragmentUsingString(text);

    private RenderFragment RenderTitle(string text) => new RenderFragment(__builder2 =>
    {
        // The sequence numbers are constants for each call site, as the render tree diffing
        // expects.
        __builder2.OpenElement(144, "h4");
        __builder2.AddContent(145, text);
        __builder2.CloseElement();
    });

    private RenderFragment RenderFragmentUsingString(string text) => new RenderFragment(__builder2 =>
    {
        __builder2.OpenElement(146, "h5");
        __builder2.AddContent(147, text);
        __builder2.CloseElement();
    });

    private void OnDisplayCheckpoint(object? _, CheckpointInformationEventArgs args)
    {
        // This changes the shared Snackbar configuration, so later snackbars also appear
        // bottom-centre.
        Snackbar.Configuration.PositionClass = Defaults.Classes.Position.BottomCenter;
        var renderTitle = ToRenderFragment(args.Title, true);
        var renderText = ToRenderFragment(args.Text, false);
        // RenderFragment is a delegate, so + combines the two and renders the title before the
        // text. The durations are in milliseconds: visible for 5000, with 500 for each transition.
        Snackbar.Add(renderTitle + renderText, Severity.Normal, config =>
        {
            config.VisibleStateDuration = 5000;
            config.HideTransitionDuration = 500;
            config.ShowTransitionDuration = 500;
            config.Icon = Icons.Material.Outlined.TaskAlt;
        });
    }

    /// <summary>
    /// Must remove exactly the handlers OnInitialize adds; with no view model there is nothing to
    /// remove.
    /// </summary>
    private void UnregisterViewModelEvents()
    {
        if (_viewModel is null)
        {
            return;
        }

        _viewModel.PropertyChanged -= OnPropertyChanged;
        _viewModel.TransitionedToSubworkflow -= OnTransitionedToSubWorkflow;
        _viewModel.TransitionedToSubTaskDialog -= OnTransitionedToSubTaskDialog;
        _viewModel.TransitionedToPreviousView -= OnTransitionedToPreviousView;
        _viewModel.TransitionedToExecutionDoneView -= OnTransitionedToExecutionDoneView;
        _viewModel.TransitionedToHomeView -= TransitionedToHomeView;
        _viewModel.TransitionedToLinkedWorkflow -= TransitionedToLinkedExecution;
        _viewModel.TransitionedToGridAddRowDetailView -= TransitionedToGridAddRowDetailView;
        _viewModel.TransitionedToListSelectionView -= TransitionedToListSelectionView;
        _viewModel.TransitionedToSignatureView -= TransitionedToSignatureView;
        _viewModel.TransitionedToAnnotationView -= TransitionedToAnnotationView;
        _viewModel.DisplayCheckpoint -= OnDisplayCheckpoint;
    }

    /// <summary>
    /// Called from the JS keyboard listener with a batch of key codes, which are handled in order.
    /// </summary>
    [JSInvokable]
    public void OnKeyboardValue(string[] keyCodes)
    {
        foreach (var keyCode in keyCodes)
        {
            OnKeyCodeValue(keyCode);
        }
    }

    private void OnKeyCodeValue(string keyCode)
    {
        // Convert.ToChar(string) throws unless the string is exactly one character long.
        var key = Convert.ToChar(keyCode);
        // A scanned value reaches the current user step's OnScanned only when the scanner yields
        // one and a user step exists.
        _wedgeScanner?.ReceiveKeyEvent(key).IfSome(value =>
        {
            _viewModel?.UserStepViewModel.IfSome(vm =>
            {
                vm.OnScanned.Execute(value);
            });
        });
    }

    private Task HandleInternalNavigation(LocationChangingContext context)
    {
        // Navigation goes ahead only when no view model is loaded or the navigation manager asks
        // to skip this check.
        if (_viewModel == null || NavigationManager.SkipNextTransitionCheck())
        {
            return Task.CompletedTask;
        }
        // Otherwise the navigation is cancelled. The back action then becomes the first available
        // of device-back, undo, pause (for a Worker in an actual run) or quit (for the same user
        // and run mode); in any other case the navigation is simply blocked.
        context.PreventNavigation();

        if (_viewModel.OnDeviceBackCommand.CanExecute(null))
        {
            _viewModel.OnDeviceBackCommand.Execute(DialogViewer);
        }
        else if (_viewModel.UndoCommand.CanExecute(null))
        {
            _viewModel.UndoCommand.Execute(null);
        }
        else if (_viewModel.UserType == UserType.Worker &&
                 _viewModel.RunMode == RunMode.ActualRun
                 && _viewModel.PauseCommand.CanExecute(null))
        {
            _viewModel.PauseCommand.Execute(null);
        }
        else if (_viewModel.UserType == UserType.Worker &&
                 _viewModel.RunMode == RunMode.ActualRun)
        {
            Quit();
        }

        return Task.CompletedTask;
    }
    private void OpenPerformanceMeasurementMode()
    {
        var options = new DialogOptions
        {
            FullScreen = true,
            CloseOnEscapeKey = true,
            CloseButton = true
        };

        DialogService.Show<SharedWebComponents.Pages.Dialogs.PerformanceMeasurementDialog>("Performance Measurements", options);
    }

    /// <summary>
    /// Undoes what OnInitialized, OnInitialize and OnAfterRenderAsync set up.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (_token is not null)
        {
            SizeManager.Unsubscribe(_token.Value);
        }
        UnregisterViewModelEvents();
        if (_module.TryGetValue(out var module))
        {
            // Shows the body scrollbar again before the module is released, so it is not left
            // hidden after leaving the page.
            await module.InvokeAsync<bool>("SetBodyCss", "webClientBody", "show");
            await module.DisposeAsync();
            _module = Actually.No<IJSObjectReference>();
        }
        if (_keyBoardListenerModule.TryGetValue(out var keyBoardListenerModule))
        {
            await keyBoardListenerModule.DisposeAsync();
            _keyBoardListenerModule = Actually.No<IJSObjectReference>();
        }

        if (_keyBoardListenerInstance is not null)
        {
            await _keyBoardListenerInstance.InvokeVoidAsync("dispose");
            await _keyBoardListenerInstance.DisposeAsync();
            _keyBoardListenerInstance = null;
        }

        if (_connectionId.HasValue)
        {
            KeyEventService.Disconnect(_connectionId.Value);
        }
        // Resets the shared execute-only state to ActualRun, so the next page starts in that run
        // mode.
        ExecuteOnlyState.RunMode = RunMode.ActualRun;
        _currentComponentReference?.Dispose();
        _currentComponentReference = null;
    }
}
