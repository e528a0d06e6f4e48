/*
 * Shows a step's controls as an infinitely scrolling grid, feeding the MudBlazor-based
 * InfiniteScroll from the Rows collection a few rows at a time and turning each control view model
 * into its matching Razor component. FetchRows is the items provider: _loaded counts the leading
 * rows already handed out, and _nextLoad, when set, replaces the default batch of ten for one
 * fetch. The Rows setter and FocusControl set _nextLoad and then ask the scroller to load.
 * OpenedSubTask saves _loaded in IUserStepState under the step id, and the Rows setter reads it
 * back so the same depth returns. Breakpoint changes from WindowSizeManagerService reinitialize
 * the scroller, and Dispose drops that subscription.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid;
using ElbeRix.Flow.Client.SharedWebComponents.Components;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Grid;
using ElbeRix.Flow.Client.SharedWebComponents.Services;

#endregion

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution;

public class UserStepControls : ComponentBase, IDisposable
{
    /// <summary>
    /// Count of leading rows of Rows last returned by FetchRows; FocusControl compares row indexes
    /// against it and OpenedSubTask saves it.
    /// </summary>
    private int _loaded;
    /// <summary>
    /// Set by the reference capture after the first render, so it is null before then; every use
    /// checks for null first.
    /// </summary>
    private InfiniteScroll<RowViewModel> _scrollProvider = null!;
    /// <summary>
    /// Subscription token from SizeManager; it stays null until OnInitialized, and Dispose
    /// unsubscribes only when it is set.
    /// </summary>
    private Guid? _token;

    /// <summary>
    /// Builds a single InfiniteScroll whose items come from FetchRows, whose item template draws
    /// one grid row, and whose loading template is a skeleton.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<InfiniteScroll<RowViewModel>>(0);
        __builder.AddComponentParameter(1, "ItemsProvider", new ItemsProviderRequestDelegate<RowViewModel>(FetchRows));
        // Read on every render, so the total follows the current Rows collection and not the count
        // at first render.
        __builder.AddComponentParameter(2, "TotalItems", Rows.Count);
        __builder.AddComponentParameter(3, "ItemTemplate", (RenderFragment<RowViewModel>)(controlRow => __builder2 =>
        {
            // Each control in a row becomes its own MudItem, so a row with three controls gives
            // three grid cells that share that row's top padding.
            foreach (var control in controlRow.Controls)
            {
                __builder2.OpenComponent<MudItem>(4);
                // The control's column span goes to the xs breakpoint unchanged; e.g. ColSpan 6
                // fills half of MudBlazor's twelve-column grid.
                __builder2.AddComponentParameter(5, "xs", GetControlSpan(control.ColSpan));
                // Styling depends on the row index, not the control, so every cell in a row gets
                // the same spacing.
                __builder2.AddComponentParameter(6, "Style", GetRowStyling(controlRow.Index));
                __builder2.AddComponentParameter(7, "Class", "userStepGridContainerItem");
                __builder2.AddAttribute(8, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    // Type tests run in order and the first match wins, so a view model type that
                    // derives from a type listed earlier would get the earlier component. A
                    // control that matches none of the tests renders as an empty grid cell.
                    if (control is HeaderViewModel headerViewModel)
                    {
                        __builder3.OpenComponent<Header>(9);
                        __builder3.AddComponentParameter(10, "ViewModel", headerViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is StaticTextViewModel strViewModel)
                    {
                        __builder3.OpenComponent<StaticText>(11);
                        __builder3.AddComponentParameter(12, "ViewModel", strViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is TextInputViewModel textInputViewModel)
                    {
                        __builder3.OpenComponent<TextInputControl>(13);
                        __builder3.AddComponentParameter(14, "ViewModel", textInputViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is ImageViewerViewModel imgViewModel)
                    {
                        __builder3.OpenComponent<ImageViewer>(15);
                        __builder3.AddComponentParameter(16, "ViewModel", imgViewModel);
                        // Only the image viewer gets the parent's ScrollbarVisibility callback, so
                        // it can switch the surrounding scrollbar on or off.
                        __builder3.AddComponentParameter(17, "ScrollbarVisibility", EventCallback.Factory.Create<bool>(this, ScrollbarVisibility));
                        __builder3.CloseComponent();
                    }
                    else if (control is SignatureViewModel signatureViewModel)
                    {
                        __builder3.OpenComponent<ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Signature.SignatureControl>(18);
                        __builder3.AddComponentParameter(19, "ViewModel", signatureViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is FileGalleryButtonViewModel fileGalleryButtonViewModel)
                    {
                        __builder3.OpenComponent<FileGalleryButtonControl>(20);
                        __builder3.AddComponentParameter(21, "ViewModel", fileGalleryButtonViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is FileGalleryCategoryViewModel fileGalleryCategoryViewModel)
                    {
                        __builder3.OpenComponent<FileGalleryCategoryControl>(22);
                        __builder3.AddComponentParameter(23, "ViewModel", fileGalleryCategoryViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is FileGalleryFileViewModel fileGalleryFileViewModel)
                    {
                        __builder3.OpenComponent<FileGalleryFileControl>(24);
                        __builder3.AddComponentParameter(25, "ViewModel", fileGalleryFileViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is FileGalleryHeaderViewModel fileGalleryHeaderViewModel)
                    {
                        __builder3.OpenComponent<FileGalleryHeaderControl>(26);
                        __builder3.AddComponentParameter(27, "ViewModel", fileGalleryHeaderViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is CalendarBlurbsViewModel calendarBlurbsViewModel)
                    {
                        __builder3.OpenComponent<ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Calendar.CalendarBlurbs>(28);
                        __builder3.AddComponentParameter(29, "ViewModel", calendarBlurbsViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is CalendarDatePickerViewModel calendarDatePickerViewModel)
                    {
                        __builder3.OpenComponent<ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Calendar.CalendarDatePicker>(30);
                        __builder3.AddComponentParameter(31, "ViewModel", calendarDatePickerViewModel);
                        // The calendar date picker is the only control given IsExpanded and the
                        // container reference; no other branch reads these two parameters.
                        __builder3.AddComponentParameter(32, "IsExpanded", IsExpanded);
                        __builder3.AddComponentParameter(33, "UserStepContainerReference", UserStepContainerReference);
                        __builder3.CloseComponent();
                    }
                    else if (control is DatePickerViewModel datePickerViewModel)
                    {
                        __builder3.OpenComponent<DatePickerControl>(34);
                        __builder3.AddComponentParameter(35, "ViewModel", datePickerViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is TimerPickerViewModel timePickerViewModel)
                    {
                        __builder3.OpenComponent<TimePickerControl>(36);
                        __builder3.AddComponentParameter(37, "ViewModel", timePickerViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is RecordFieldViewModel recordFieldViewModel)
                    {
                        __builder3.OpenComponent<RecordField>(38);
                        __builder3.AddComponentParameter(39, "ViewModel", recordFieldViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is CameraViewModel cameraViewModel)
                    {
                        __builder3.OpenComponent<ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.CameraControl>(40);
                        __builder3.AddComponentParameter(41, "ViewModel", cameraViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is UserStepButtonViewModel userStepButtonViewModel)
                    {
                        __builder3.OpenComponent<ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.UserStepButton>(42);
                        __builder3.AddComponentParameter(43, "ViewModel", userStepButtonViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is CombinedUserStepButtonsViewModel combinedUserStepButtonsViewModel)
                    {
                        __builder3.OpenComponent<ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.CombinedUserStepButtons>(44);
                        __builder3.AddComponentParameter(45, "ViewModel", combinedUserStepButtonsViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is LinkViewModel linkViewModel)
                    {
                        __builder3.OpenComponent<LinkControl>(46);
                        __builder3.AddComponentParameter(47, "ViewModel", linkViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is NumericViewModel numericViewModel)
                    {
                        __builder3.OpenComponent<NumericInputControl>(48);
                        __builder3.AddComponentParameter(49, "ViewModel", numericViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is CheckBoxViewModel checkBoxViewModel)
                    {
                        __builder3.OpenComponent<CheckBoxControl>(50);
                        __builder3.AddComponentParameter(51, "ViewModel", checkBoxViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is BinaryOptionViewModel binaryOptionViewModel)
                    {
                        __builder3.OpenComponent<BinaryControl>(52);
                        __builder3.AddComponentParameter(53, "ViewModel", binaryOptionViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is GpsViewModel locationViewModel)
                    {
                        __builder3.OpenComponent<LocationControl>(54);
                        __builder3.AddComponentParameter(55, "ViewModel", locationViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is ListPresentationPromptViewModel listPresentationPromptViewModel)
                    {
                        __builder3.OpenComponent<ListPresentationPromptControl>(56);
                        __builder3.AddComponentParameter(57, "ViewModel", listPresentationPromptViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is
                             ListPresentationCategoryViewModel
                             listPresentationCategoryViewModel)
                    {
                        __builder3.OpenComponent<ListPresentationCategoryControl>(58);
                        __builder3.AddComponentParameter(59, "ViewModel", listPresentationCategoryViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is
                             ListPresentationItemViewModel
                             listPresentationItemViewModel)
                    {
                        __builder3.OpenComponent<ListPresentationItemControl>(60);
                        __builder3.AddComponentParameter(61, "ViewModel", listPresentationItemViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is
                             ListSelectionChosenItemViewModel
                             listSelectionChosenItemViewModel)
                    {
                        __builder3.OpenComponent<ListSelectionChosenItemControl>(62);
                        __builder3.AddComponentParameter(63, "ViewModel", listSelectionChosenItemViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is
                             ListSelectionDisclosureButtonViewModel
                             listSelectionDisclosureButtonViewModel)
                    {
                        __builder3.OpenComponent<ListSelectionDisclosureButtonControl>(64);
                        __builder3.AddComponentParameter(65, "ViewModel", listSelectionDisclosureButtonViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is
                             ListSelectionPromptViewModel listSelectionPromptViewModel
                            )
                    {
                        __builder3.OpenComponent<ListSelectionPromptControl>(66);
                        __builder3.AddComponentParameter(67, "ViewModel", listSelectionPromptViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is
                             ImageSelectionHeaderViewModel
                             imageSelectionHeaderViewModel)
                    {
                        __builder3.OpenComponent<ImageSelectionHeaderControl>(68);
                        __builder3.AddComponentParameter(69, "ViewModel", imageSelectionHeaderViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is ImageSelectionRowViewModel imageSelectionRowViewModel)
                    {
                        __builder3.OpenComponent<ImageSelectionRowControl>(70);
                        __builder3.AddComponentParameter(71, "ViewModel", imageSelectionRowViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is GridTableViewModel dataGridViewModel)
                    {
                        __builder3.OpenComponent<DataGridControl>(72);
                        __builder3.AddComponentParameter(73, "ViewModel", dataGridViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is MenuSelectionViewModel dayMenuViewModel)
                    {
                        __builder3.OpenComponent<MenuSelectionControl>(74);
                        __builder3.AddComponentParameter(75, "ViewModel", dayMenuViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (
                        control is ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen.ListSelectionListViewModel
                            listSelectionFullscreenListViewModel)
                    {
                        __builder3.OpenComponent<ListSelectionGroupedListControl>(76);
                        __builder3.AddComponentParameter(77, "ViewModel", listSelectionFullscreenListViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is GenericNoDataIndicatorViewModel
                             genericNoDataIndicatorViewModel)
                    {
                        __builder3.OpenComponent<NoDataControl>(78);
                        __builder3.AddComponentParameter(79, "ViewModel", genericNoDataIndicatorViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is ListPresentationListViewModel listPresentationListViewModel)
                    {
                        __builder3.OpenComponent<ListPresentationGroupedListControl>(80);
                        __builder3.AddComponentParameter(81, "ViewModel", listPresentationListViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is SubTaskInlineErrandViewModel subTaskInlineErrandViewModel)
                    {
                        __builder3.OpenComponent<SubTaskInlineErrandControl>(82);
                        __builder3.AddComponentParameter(83, "ViewModel", subTaskInlineErrandViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is SubTaskInlineHeaderViewModel subTaskInlineHeaderViewModel)
                    {
                        __builder3.OpenComponent<SubTaskInlineHeaderControl>(84);
                        __builder3.AddComponentParameter(85, "ViewModel", subTaskInlineHeaderViewModel);
                        __builder3.CloseComponent();
                    }
                    else if (control is SubTaskListItemViewModel subTaskListItemViewModel)
                    {
                        __builder3.OpenComponent<SubTaskListItemControl>(86);
                        __builder3.AddComponentParameter(87, "ViewModel", subTaskListItemViewModel);
                        // Opening a sub task calls OpenedSubTask, which stores the current load
                        // depth so the list can be rebuilt to the same length later.
                        __builder3.AddComponentParameter(88, "OnOpen", EventCallback.Factory.Create(this, OpenedSubTask));
                        __builder3.CloseComponent();
                    }
                    else if (control is ExternalAppViewModel)
                    {
                        __builder3.OpenComponent<UnsupportedControl>(89);
                        __builder3.AddComponentParameter(90, "ControlName", "External app launcher");
                        __builder3.CloseComponent();
                    }
                }));
                // Keying each cell by its view model instance lets Blazor keep component state
                // when FetchRows returns the same rows again. Blazor rejects duplicate keys among
                // siblings, so one control instance must not appear twice in a row.
                __builder2.SetKey(control);
                __builder2.CloseComponent();
            }
        }));
        __builder.AddComponentParameter(91, "LoadingTemplate", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<MudSkeleton>(92);
            __builder2.AddComponentParameter(93, "Animation", Animation.Wave);
            __builder2.CloseComponent();
        }));
        // Captures the rendered InfiniteScroll so the Rows setter, FocusControl and OnSizeChange
        // can drive loading and reinitializing.
        __builder.AddComponentReferenceCapture(94, __value => _scrollProvider = (InfiniteScroll<RowViewModel>)__value);
        __builder.CloseComponent();
    }

    /// <summary>
    /// Passes the span through unchanged; the grid cell width is exactly the control's ColSpan.
    /// </summary>
    private int GetControlSpan(int colSpan) => colSpan;
    
    /// <summary>
    /// Source of breakpoint change notifications, subscribed in OnInitialized and released in
    /// Dispose.
    /// </summary>
    [Inject]
    private WindowSizeManagerService SizeManager { get; set; } = null!;

    /// <summary>
    /// Passed only to ImageViewer cells.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public EventCallback<bool> ScrollbarVisibility { get; set; }

    /// <summary>
    /// Read only by GetRowStyling, to ask whether a row index starts a new group.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public IControlLayout ControlLayout { get; set; } = null!;

    /// <summary>
    /// Key for the saved load depth. When it has no value, the Rows setter skips the lookup, but
    /// OpenedSubTask still stores under it.
    /// </summary>
    [Parameter]
    public StepInstanceId UserStepInstanceId { get; set; }

    [Parameter] 
    public string UserStepContainerReference { get; set; } = string.Empty;
    
    [Parameter] 
    public bool IsExpanded { get; set; } = false;

    /// <summary>
    /// -1 means no override. Any other value is the exact row count the next FetchRows call should
    /// load, and that call resets it to -1.
    /// </summary>
    private int _nextLoad = -1;
    private ResettableCollection<RowViewModel> _rows = new ();

    /// <summary>
    /// The setter runs each time the parent applies parameters, not only when a different
    /// collection is passed, so the saved-depth lookup and load request repeat on every such pass.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public ResettableCollection<RowViewModel> Rows
    {
        get => _rows;
        set
        {
            _rows = value;
            // Restores a depth saved by OpenedSubTask; e.g. a saved 37 makes the next fetch load
            // the first 37 rows instead of ten more. The value is used only if it reads back as an
            // int.
            if (UserStepInstanceId.HasValue() && UserStepState.Get(UserStepInstanceId).TryGetValue<int>(out var val))
            {
                _nextLoad = val;
            }
            
            // Before the first render the scroller is null and nothing loads yet. The returned
            // task is not awaited here.
            _scrollProvider?.LoadMoreItems();
        }
    }

    [Inject] 
    private IUserStepState UserStepState { get; set; } = null!;
    
    protected override void OnInitialized()
    {
        // Subscribes before the first render; the handler itself checks that the scroller exists.
        _token = SizeManager.Subscribe(OnSizeChange);
        base.OnInitialized();
    }

    /// <summary>
    /// After a reset the next FetchRows starts again from the top with a limit of 10, returning
    /// rows 0 to 9.
    /// </summary>
    public void ResetLoadedItems() => _loaded = 0;

    /// <summary>
    /// Saves how many rows are loaded, not which row was opened, so returning restores list length
    /// rather than an exact scroll position.
    /// </summary>
    private void OpenedSubTask() => UserStepState.Add(UserStepInstanceId, _loaded);
    
    /// <summary>
    /// Loads rows until the row holding the target control is present, then tells the control to
    /// take focus. Because the method is async void, callers cannot await it or see its exceptions.
    /// If no row contains the control, nothing is loaded and nothing is focused.
    /// </summary>
    public async void FocusControl(FocusControlEventArgs focusControlEventArgs)
    {
        if (Rows.FirstIndexOrNone(x => x.Controls.Any(c => c.Equals(focusControlEventArgs.ControlViewModel))) 
            .TryGetValue(out var index))
        {
            // Each pass asks for exactly index + 1 rows. E.g. a control in row 25 with 10 loaded
            // sets _nextLoad to 26, FetchRows raises _loaded to 26, and the loop ends because 25 <
            // 26. The loop also stops once every row is loaded or if the scroller is missing.
            while (index >= _loaded && _loaded != Rows.Count && _scrollProvider is not null)
            {
                _nextLoad = index + 1;
                await _scrollProvider.LoadMoreItems();
            }

            // Focus is requested even if loading stopped early because the scroller was null.
            focusControlEventArgs.ControlViewModel.TakeFocus();
        }
    }


    /// <summary>
    /// The request argument is ignored. Each result is the whole prefix of Rows up to the new
    /// limit, not only the newly added rows, and a result of No tells the scroller there is nothing
    /// more to add.
    /// </summary>
    private Task<IMaybe<IEnumerable<RowViewModel>>> FetchRows(InfiniteScrollingItemsProviderRequest request)
    {
        var oldLoaded = _loaded;
        
        // Default growth is ten rows per fetch; e.g. 10 loaded gives a limit of 20.
        var limit = _loaded + 10;

        // A pending override replaces the default and is used once. It can be smaller than
        // _loaded: a saved 5 with 20 loaded shrinks the list to 5 rows.
        if (_nextLoad != -1)
        {
            limit = _nextLoad;
            _nextLoad = -1;
        }

        // Clamps to the collection; e.g. with 14 rows a limit of 20 becomes 14.
        if (Rows.Count < limit)
        {
            limit = Rows.Count;
        }

        // When clamping leaves the limit where it was, for example 14 of 14 rows already loaded,
        // nothing changed and the empty result stops further loading.
        if (limit == oldLoaded)
        {
            return Task.FromResult(Actually.No<IEnumerable<RowViewModel>>());
        }
        
        _loaded = limit;
        // Updates the counter before returning, so _loaded always matches the length of the last
        // prefix handed out.
        return Task.FromResult(Rows.Take(_loaded).ToSome<IEnumerable<RowViewModel>>());
    }

    /// <summary>
    /// Rows that start a new group get 8px of top padding and all others get 4px; !important lets
    /// it override the grid item's own padding.
    /// </summary>
    private string GetRowStyling(int index)
    {
        if (ControlLayout.IsNewGroup(index))
        {
            return "padding-top: 8px !important";
        }
        
        return "padding-top: 4px !important";
    }
    
    /// <summary>
    /// Async void handler for breakpoint changes: it rebuilds the scroller's items for the new
    /// layout, then re-renders through InvokeAsync so StateHasChanged runs on the renderer's
    /// context whatever thread raised the event.
    /// </summary>
    private async void OnSizeChange(Breakpoint breakpoint)
    {
        if (_scrollProvider is not null)
        {
            await _scrollProvider.ReInitialize();
        }
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Releases the size subscription so the service stops calling OnSizeChange on a disposed
    /// component; nothing else needs releasing.
    /// </summary>
    public void Dispose()
    {
        if (_token is not null)
        {
            SizeManager.Unsubscribe(_token.Value);
        }
    }
}
