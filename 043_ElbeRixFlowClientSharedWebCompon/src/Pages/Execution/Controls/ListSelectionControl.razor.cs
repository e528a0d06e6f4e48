/*
 * Shows a list selection inside a card. The card holds an infinitely scrolling list of row
 * controls and a footer with the total count and an optional OK button. FetchRows feeds the list
 * in pages by growing a loaded prefix of the view model's items, ten at a time. Rendering is gated
 * by _shouldRender: fetches, view-model property changes and view-model swaps set it, and it is
 * cleared after every render. A view-model swap resets paging, and the next OnAfterRenderAsync
 * loads the first page and scrolls the list container back to the top.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen;
using ElbeRix.Flow.Client.SharedWebComponents.Components;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ListSelectionControl : BaseControl<ListSelectionListViewModel> {
    /// <summary>
    /// Page size for FetchRows. For example, with 25 items, successive fetches raise the loaded
    /// count from 0 to 10, 20 and then 25.
    /// </summary>
    const int AmountOfRowsToDisplayAtOneTime = 10;

    /// <summary>
    /// Set by the component reference capture during rendering, so it stays null until the list has
    /// rendered once. Every caller checks it before calling LoadMoreItems.
    /// </summary>
    InfiniteScroll<ListSelectionFullscreenItemViewModel>? _scrollProvider;
    /// <summary>
    /// Returned by ShouldRender and reset to false at the end of OnAfterRenderAsync, so a new
    /// render needs one of the triggers to set it again.
    /// </summary>
    bool _shouldRender;
    /// <summary>
    /// Set by ViewModelChanged and consumed exactly once in OnAfterRenderAsync.
    /// </summary>
    bool _viewModelChanged;
    /// <summary>
    /// Length of the item prefix returned by the last successful FetchRows call. It returns to 0
    /// when the view model is replaced.
    /// </summary>
    int _loaded;

    /// <summary>
    /// Running counter that numbers category and row items for their index ids. It is reset both
    /// before the list renders and in FetchRows, so numbering restarts at 1.
    /// </summary>
    int _numberOfListItems;

    [Inject] FocusManager FocusManager { get; set; }
    [Inject] IScrollManager ScrollManager { get; set; }
    [Parameter] public string ListSelectionId { get; set; } = string.Empty;
    [Parameter] public Action? CloseAction { get; set; }
    [Parameter] public bool IsDialog { get; set; }

    /// <summary>
    /// Returns 0 while no view model is available.
    /// </summary>
    public int TotalNumberOfListItems =>
        !TryGetViewModel(out var model)
            ? 0
            : model.Items.Count;

    /// <summary>
    /// Only in dialog mode does the layout stretch to the viewport height.
    /// </summary>
    string SelectionLayoutStyle =>
        !IsDialog
            ? string.Empty
            : $"height: 100vh; max-height: 100%";

    protected override void BuildRenderTree(RenderTreeBuilder __builder) {
        if (TryGetViewModel(out var model)) {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", "display: flex; flex: 1; max-height: 100%;");
            __builder.OpenComponent<MudCard>(2);
            __builder.AddComponentParameter(3, "Style", "flex: 1; display: flex; box-shadow: 0 0; flex-direction: unset;");
            __builder.AddAttribute(4, "ChildContent", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<MudStack>(5);
                __builder2.AddComponentParameter(6, "Class", "listSelectionLayout");
                __builder2.AddComponentParameter(7, "Spacing", 0);
                __builder2.AddComponentParameter(8, "Style", SelectionLayoutStyle);
                __builder2.AddAttribute(9, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.OpenElement(10, "div");
                    __builder3.AddAttribute(11, "style", "max-height: 100%; overflow-y: auto; flex-grow: 1;");
                    __builder3.AddAttribute(12, "id", model.ControlId);
                    // Resetting the counter here makes the ids from this render start again at 1.
                    _numberOfListItems = 0;
                    __builder3.OpenComponent<InfiniteScroll<ListSelectionFullscreenItemViewModel>>(13);
                    __builder3.AddComponentParameter(14, "ItemsProvider", new ItemsProviderRequestDelegate<ListSelectionFullscreenItemViewModel>(FetchRows));
                    __builder3.AddComponentParameter(15, "TotalItems", model.Items.Count);
                    __builder3.AddComponentParameter(16, "ItemTemplate", (RenderFragment<ListSelectionFullscreenItemViewModel>)(row => __builder4 => {
                        // Items that are neither categories nor rows keep index 0, so they all
                        // share the "-0" id. For example, the sequence category, row, other, row
                        // gets the ids 1, 2, 0, 3.
                        var rowIndex = 0;
                        if (row is ListSelectionFullscreenCategoryViewModel or ListSelectionFullscreenRowViewModel) {
                            _numberOfListItems++;
                            rowIndex = _numberOfListItems;
                        }
                        __builder4.OpenComponent<ListSelectionRowItemControl>(17);
                        __builder4.AddComponentParameter(18, "IndexId", ListItemIndexId(rowIndex));
                        __builder4.AddComponentParameter(19, "ViewModel", row);
                        __builder4.AddComponentParameter(20, "MakeItemStyleSpace", model.MakeItemStyleSpace);
                        __builder4.AddComponentParameter(21, "AllowMulti", model.AllowMulti);
                        // Row toggles go through ChangeSelection together with the model captured
                        // for this render.
                        __builder4.AddComponentParameter(22, "ChangeSelection", new Action<ListSelectionFullscreenRowViewModel>(r => ChangeSelection(model, r)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.AddComponentParameter(23, "LoadingTemplate", (RenderFragment)(__builder4 => {
                        __builder4.OpenComponent<MudSkeleton>(24);
                        __builder4.AddComponentParameter(25, "Animation", Animation.Wave);
                        __builder4.CloseComponent();
                    }));
                    __builder3.AddComponentParameter(26, "EmptyTemplate", (RenderFragment)(__builder4 => {
                        __builder4.OpenComponent<MudText>(27);
                        __builder4.AddComponentParameter(28, "Style", "min-height: 48px; height: calc(100% - 8px); padding: 8px; justify-content: center; align-items: center; display: flex");
                        __builder4.AddAttribute(29, "ChildContent", (RenderFragment)(__builder5 => __builder5.AddContent(30, model.Strings.NoDataAvailableText)));
                        __builder4.CloseComponent();
                    }));
                    // Keeps the InfiniteScroll instance so that later property changes and
                    // view-model swaps can call LoadMoreItems on it.
                    __builder3.AddComponentReferenceCapture(31, scroll => _scrollProvider = (InfiniteScroll<ListSelectionFullscreenItemViewModel>)scroll);
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.OpenElement(33, "div");
                    __builder3.AddAttribute(34, "class", "listSelectionFooter");
                    __builder3.OpenElement(35, "div");
                    __builder3.AddAttribute(36, "style", "display: flex; float: right; align-items: center; min-height: 46px;");
                    __builder3.OpenComponent<MudText>(37);
                    __builder3.AddComponentParameter(38, "Typo", Typo.body2);
                    __builder3.AddComponentParameter(39, "Style", "margin-right: 16px; white-space: normal;");
                    __builder3.AddAttribute(40, "ChildContent", (RenderFragment)(__builder4 => {
                        __builder4.AddContent(41, "(");
                        __builder4.AddContent(42, model.Strings.ListSelectionTotalItemsText);
                        __builder4.AddContent(43, ": ");
                        __builder4.AddContent(44, model.TotalAmount);
                        __builder4.AddContent(45, ")");
                    }));
                    __builder3.CloseComponent();
                    // The OK button appears only when a CloseAction was supplied, and clicking it
                    // invokes that action.
                    if (CloseAction != null) {
                        __builder3.OpenComponent<MudButton>(46);
                        __builder3.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAction));
                        __builder3.AddComponentParameter(48, "Variant", Variant.Filled);
                        __builder3.AddComponentParameter(49, "Color", Color.Primary);
                        __builder3.AddAttribute(50, "ChildContent", (RenderFragment)(__builder4 => __builder4.AddContent(51, model.Strings.OK)));
                        __builder3.CloseComponent();
                    }
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
    }

    /// <summary>
    /// The request argument is not used. Each call extends _loaded by one page, capped at the item
    /// count, and returns the whole prefix from the first item. It returns No when there is no view
    /// model or when nothing new would be added. Example: _loaded is 20 with 25 items, so it
    /// returns the first 25. The next call finds maxLoad equal to currentLoad and returns No. If
    /// the list has shrunk, say _loaded 20 with 15 items, maxLoad is 15, and _loaded drops to 15.
    /// </summary>
    Task<IMaybe<IEnumerable<ListSelectionFullscreenItemViewModel>>> FetchRows(InfiniteScrollingItemsProviderRequest request) {
        if (!TryGetViewModel(out var model)) {
            return Task.FromResult(Actually.No<IEnumerable<ListSelectionFullscreenItemViewModel>>());
        }

        var currentLoad = _loaded;
        var maxLoad = _loaded + AmountOfRowsToDisplayAtOneTime;
        if (model.Items.Count < maxLoad) {
            maxLoad = model.Items.Count;
        }

        if (maxLoad == currentLoad) {
            return Task.FromResult(Actually.No<IEnumerable<ListSelectionFullscreenItemViewModel>>());
        }

        _loaded = maxLoad;
        _shouldRender = true;

        // The returned prefix is rendered again from its first item, so the numbering must
        // restart.
        _numberOfListItems = 0;

        return Task.FromResult(model.Items.Take(_loaded).ToSome());
    }

    /// <summary>
    /// Flips the row's selection. Selecting a row in single-select mode invokes CloseAction before
    /// IsSelected is set. Deselecting never closes.
    /// </summary>
    void ChangeSelection(ListSelectionListViewModel model, ListSelectionFullscreenRowViewModel row) {
        var changeSelection = !row.IsSelected;
        if (changeSelection && !model.AllowMulti) {
            CloseAction?.Invoke();
        }

        row.IsSelected = changeSelection;
    }

    protected override async void OnPropertyChanged(object? b, System.ComponentModel.PropertyChangedEventArgs e) {
        if (!TryGetViewModel(out var model)) {
            return;
        }

        // Reloads when fewer than one page is loaded but more items now exist, or when the list
        // has shrunk below _loaded. For example, _loaded 4 with 7 items, or _loaded 20 with 15
        // items, both trigger a load.
        if (e.PropertyName?.Equals(nameof(model.Items)) == true && _scrollProvider != null) {
            if ((_loaded < AmountOfRowsToDisplayAtOneTime && model.Items.Count > _loaded) || _loaded > model.Items.Count) {
                await _scrollProvider.LoadMoreItems();
            }
        }

        _shouldRender = true;
        // InvokeAsync runs StateHasChanged on the renderer's dispatcher. _shouldRender is set
        // first so that this render is allowed.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Only resets paging state here. The actual load and the scroll to the top wait until after
    /// the next render, when _scrollProvider and the container element exist.
    /// </summary>
    protected override void ViewModelChanged(ListSelectionListViewModel model) {
        _loaded = 0;
        _shouldRender = true;
        _viewModelChanged = true;
    }

    /// <summary>
    /// Copies IsDialog and CloseAction from the incoming parameters before the base class handles
    /// them. A parameter that is absent leaves the previous value in place.
    /// </summary>
    public override Task SetParametersAsync(ParameterView parameters) {
        if (parameters.TryGetValue<bool>(nameof(IsDialog), out var isDialog)) {
            IsDialog = isDialog;
        }

        if (parameters.TryGetValue<Action>(nameof(CloseAction), out var closeAction)) {
            CloseAction = closeAction;
        }

        return base.SetParametersAsync(parameters);
    }

    /// <summary>
    /// For example, ListSelectionId "a" and index 3 give "a-list-selection-item-3".
    /// </summary>
    string ListItemIndexId(int id) => $"{ListSelectionId}-list-selection-item-{id}";

    /// <summary>
    /// The index follows the ItemTemplate numbering, so 1 is the first category or row. Index 0
    /// targets the id shared by the other item types.
    /// </summary>
    public async Task FocusItem(int index) => await FocusManager.FocusElement(ListItemIndexId(index));

    protected override bool ShouldRender() => _shouldRender;

    protected override async Task OnAfterRenderAsync(bool firstRender) {
        // The flag is cleared before awaiting, so the load and the scroll run once per view-model
        // swap. The container is found with an attribute selector on ControlId.
        if (_viewModelChanged && TryGetViewModel(out var model)) {
            _viewModelChanged = false;
            if (_scrollProvider != null) {
                await _scrollProvider.LoadMoreItems();
            }

            await ScrollManager.ScrollToTopAsync($"[id='{model.ControlId}']", ScrollBehavior.Smooth);
        }

        // After every render, further renders are blocked until a fetch, a property change or a
        // view-model swap sets _shouldRender again.
        _shouldRender = false;
        await base.OnAfterRenderAsync(firstRender);
    }
}
