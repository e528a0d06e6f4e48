/*
 * Shows a list view model's items in a card that scrolls and loads more rows as needed, with a row
 * template, a loading skeleton, an empty-state text and a footer showing the total row count.
 * FetchRows hands items to the scroller in pages of ten and keeps the number already handed out in
 * _loaded. Rendering is gated by _shouldRender, which a view model swap, a fetched page or an
 * Items change sets and each OnAfterRenderAsync clears. After a view model swap, the next
 * after-render pass asks the scroller to load again and scrolls the container back to the top.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using MudBlazor;

using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListPresentation;
using ElbeRix.Flow.Client.SharedWebComponents.Components;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ListPresentationControl : BaseControl<ListPresentationListViewModel>
{
    /// <summary>
    /// Set by the component reference capture while the tree is built, so it stays null until the
    /// scroller has first rendered; every use checks for null.
    /// </summary>
    private InfiniteScroll<ListPresentationListItemViewModel> _scrollProvider;
    /// <summary>
    /// Count of items already returned to the scroller, which is also the length of the prefix
    /// FetchRows returns; reset to zero when the view model changes.
    /// </summary>
    private int _loaded;
    private bool _shouldRender;
    /// <summary>
    /// Set by ViewModelChanged and consumed once by the next OnAfterRenderAsync that finds a view
    /// model.
    /// </summary>
    private bool _viewModelChanged;

    [Inject]
    private IScrollManager ScrollManager { get; set; }

    protected override void BuildRenderTree(
        RenderTreeBuilder __builder)
    {
        if (TryGetViewModel(out var model)) {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "listPresentationContainer");
            __builder.OpenComponent<MudCard>(2);
            __builder.AddComponentParameter(3, "Class", "listPresentationWrapper");
            __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder2 => {
                __builder2.OpenComponent<MudStack>(5);
                __builder2.AddComponentParameter(6, "Class", "listSelectionLayout");
                __builder2.AddComponentParameter(7, "Spacing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                __builder2.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder3 => {
                    __builder3.OpenElement(9, "div");
                    __builder3.AddAttribute(10, "class", "listPresentationContent");
                    // The control id on the content div is the element OnAfterRenderAsync later
                    // looks up to scroll to the top.
                    __builder3.AddAttribute(11, "id", model.ControlId);
                    __builder3.AddAttribute(12, "tabindex", "0");
                    __builder3.OpenComponent<InfiniteScroll<ListPresentationListItemViewModel>>(13);
                    __builder3.AddComponentParameter(14, "ItemsProvider", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ItemsProviderRequestDelegate<ListPresentationListItemViewModel>>(FetchRows));
                    // TotalItems gets the full Items count, not the number loaded so far.
                    __builder3.AddComponentParameter(15, "TotalItems", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(model.Items.Count));
                    __builder3.AddComponentParameter(16, "ItemTemplate", (Microsoft.AspNetCore.Components.RenderFragment<ListPresentationListItemViewModel>) (row => __builder4 => {
                        __builder4.OpenComponent<ListPresentationRowItemControl>(17);
                        __builder4.AddComponentParameter(18, "ViewModel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ListPresentationListItemViewModel>(row));
                        // Every row gets the same OnRowClick command, and HasRowStyles is passed
                        // on as MakeItemStyleSpace.
                        __builder4.AddComponentParameter(19, "ClickRow", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Windows.Input.ICommand>(model.OnRowClick));
                        __builder4.AddComponentParameter(20, "MakeItemStyleSpace", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(model.HasRowStyles));
                        __builder4.CloseComponent();
                    }));
                    __builder3.AddComponentParameter(21, "LoadingTemplate", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 => {
                        __builder4.OpenComponent<MudSkeleton>(22);
                        __builder4.AddComponentParameter(23, "Animation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Animation>(MudBlazor.Animation.Wave));
                        __builder4.CloseComponent();
                    }));
                    __builder3.AddComponentParameter(24, "EmptyTemplate", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 => {
                        __builder4.OpenComponent<MudText>(25);
                        __builder4.AddComponentParameter(26, "Class", "listSelectionNoData");
                        __builder4.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder5 => {
                            __builder5.AddContent(28, model.Strings.NoDataAvailableText);
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.AddComponentReferenceCapture(29, __value => {
                        _scrollProvider = (InfiniteScroll<ListPresentationListItemViewModel>)__value;
                    });
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(30, "\r\n                ");
                    __builder3.OpenElement(31, "div");
                    __builder3.AddAttribute(32, "class", "listSelectionFooter");
                    __builder3.OpenElement(33, "div");
                    __builder3.AddAttribute(34, "class", "listSelectionFooterContent");
                    __builder3.OpenComponent<MudText>(35);
                    __builder3.AddComponentParameter(36, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder3.AddComponentParameter(37, "Style", "margin-right: 16px; white-space: normal;");
                    __builder3.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) (__builder4 => {
                        __builder4.AddContent(39, "(");
                        __builder4.AddContent(40, model.Strings.ListSelectionTotalItemsText);
                        __builder4.AddContent(41, ": ");
                        // The footer shows TotalRowsCount, a separate property from Items.Count.
                        __builder4.AddContent(42, model.TotalRowsCount);
                        __builder4.AddContent(43, ")");
                    }));
                    __builder3.CloseComponent();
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
    /// Only resets and flags state; the reload itself waits for OnAfterRenderAsync, after the new
    /// tree has been rendered.
    /// </summary>
    protected override void ViewModelChanged(ListPresentationListViewModel model)
    {
        // We need to clear any loaded content, and force render.
        _loaded = 0;
        _shouldRender = true;
        _viewModelChanged = true;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_viewModelChanged) {
            if (TryGetViewModel(out var model)) {
                _viewModelChanged = false;

                // We need to wait for OnAfterRender before LoadMoreItems, so we need to make sure we have loaded items
                if (_scrollProvider != null) {
                    await _scrollProvider.LoadMoreItems();
                }

                // The attribute selector matches the id set on the content div.
                await ScrollManager.ScrollToTopAsync($"[id='{model.ControlId}']");
            }
        }

        // Cleared after every render, so further renders happen only when something sets the flag
        // again.
        _shouldRender = false;
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Blazor skips re-rendering this control whenever this returns false.
    /// </summary>
    protected override bool ShouldRender() => _shouldRender;

    private Task<IMaybe<IEnumerable<ListPresentationListItemViewModel>>> FetchRows(InfiniteScrollingItemsProviderRequest request)
    {
        if (!TryGetViewModel(out var model)) {
            return Task.FromResult(Actually.No<IEnumerable<ListPresentationListItemViewModel>>());
        }

        // Page size. With 23 items, successive calls move _loaded from 0 to 10, 10 to 20, then 20
        // to 23 because the count is clamped; the fourth call finds count equal to start and
        // returns nothing.
        const int limit = 10;
        var start = _loaded;
        var count = start + limit;
        if (model.Items.Count < count) {
            count = model.Items.Count;
        }
        if (count == start) {
            // No new items to read
            return Task.FromResult(Actually.No<IEnumerable<ListPresentationListItemViewModel>>());
        }

        _loaded = count;
        _shouldRender = true;
        // The whole prefix up to _loaded is returned, not just the new slice, so the scroller
        // receives every item loaded so far on each call.
        IMaybe<IEnumerable<ListPresentationListItemViewModel>> items = model.Items.Take(_loaded).ToSome();
        return Task.FromResult(items);
    }

    /// <summary>
    /// Handles property changes on the view model and always ends by forcing a render, whatever
    /// property changed.
    /// </summary>
    protected override async void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (!TryGetViewModel(out var model)) {
            return;
        }

        if (e.PropertyName?.Equals(nameof(model.Items)) ?? false) {
            // Reloads when fewer than one page is loaded and new items arrived, or when the list
            // shrank below what was loaded. For example, _loaded 4 and Items grows to 7 reloads;
            // _loaded 10 and Items grows to 15 does not; _loaded 20 and Items drops to 12 reloads,
            // and FetchRows then clamps _loaded to 12.
            if (_scrollProvider != null &&
                ((_loaded < 10 && model.Items.Count > _loaded) || _loaded > model.Items.Count)) {
                await _scrollProvider.LoadMoreItems();
            }
        }

        _shouldRender = true;
        // InvokeAsync runs StateHasChanged on the renderer's dispatcher, which this handler needs
        // because it is reached from a view model event rather than a Blazor lifecycle method.
        await InvokeAsync(StateHasChanged);
    }
}
