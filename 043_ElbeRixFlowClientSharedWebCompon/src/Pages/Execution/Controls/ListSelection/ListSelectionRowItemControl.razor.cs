/*
 * Renders one entry of a fullscreen list selection: a category view model becomes a clickable
 * header button with a title, a collapse-state icon and a trailing divider, while a row view model
 * becomes a button with a selection icon, an optional colored side bar, and large and small text.
 * Rendering is gated by hand: SetParametersAsync and UpdateSelection raise _shouldRender,
 * ShouldRender returns it, and OnAfterRender clears it. As a result, a parent re-render with an
 * unchanged view model and unchanged selection skips this entry. Row clicks leave through the
 * ChangeSelection callback, and category clicks go straight to the category's own OnClick.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.ListSelection;

public class ListSelectionRowItemControl : ComponentBase
{
    /// <summary>
    /// Set as the id parameter of the rendered MudButton in both the category and the row branch.
    /// </summary>
    [Parameter, EditorRequired] public string                                IndexId { get; set; }
    [Parameter, EditorRequired] public ListSelectionFullscreenItemViewModel  ViewModel { get; set; }
    /// <summary>
    /// When false, ListSelectionItemStyle returns an empty style, so rows get no side bar and no
    /// space is reserved for one.
    /// </summary>
    [Parameter, EditorRequired] public bool                                  MakeItemStyleSpace { get; set; }
    /// <summary>
    /// Invoked with the clicked row from UpdateSelection. This control never changes IsSelected
    /// itself; the redraw after the click reads whatever IsSelected holds by then.
    /// </summary>
    [Parameter, EditorRequired] public Action<ListSelectionFullscreenRowViewModel> ChangeSelection { get; set; }
    /// <summary>
    /// Chooses between the multi-select and single-select icon sets in SelectionIcon.
    /// </summary>
    [Parameter, EditorRequired] public bool                                  AllowMulti { get; set; }

    private ListSelectionFullscreenItemViewModel _vm;

    /// <summary>
    /// Raised whenever something visible may have changed and cleared after each render. The first
    /// render happens regardless, since Blazor ignores ShouldRender for it.
    /// </summary>
    private bool _shouldRender;
    /// <summary>
    /// Last IsSelected value seen for a row, used to detect a selection change on the same view
    /// model object.
    /// </summary>
    private bool _selected;

    /// <summary>
    /// _shouldRender has to be decided before base.SetParametersAsync assigns the properties,
    /// because the comparison needs the old ViewModel next to the incoming one.
    /// </summary>
    public override async Task SetParametersAsync(ParameterView parameters)
    {
        // A new or unequal view model forces a render and resets the cached selection. Example:
        // the parent swaps row A for row B, so the entry renders and _selected becomes
        // B.IsSelected.
        if (parameters.TryGetValue(nameof(ViewModel), out ListSelectionFullscreenItemViewModel vm) &&
            !EqualityComparer<ListSelectionFullscreenItemViewModel>.Default.Equals(ViewModel, vm))
        {
            _shouldRender = true;
            if (vm is ListSelectionFullscreenRowViewModel row) _selected = row.IsSelected;
        }
        else if (vm is ListSelectionFullscreenRowViewModel row2 && _selected != row2.IsSelected)
        {
            _shouldRender = true;
            _selected = row2.IsSelected;
        }

        await base.SetParametersAsync(parameters);
    }

    /// <summary>
    /// Click handler for rows; a category view model does nothing here. Setting _shouldRender after
    /// the callback lets the re-render that the EventCallback triggers on this component pass
    /// ShouldRender.
    /// </summary>
    private void UpdateSelection()
    {
        if (ViewModel is ListSelectionFullscreenRowViewModel item)
        {
            ChangeSelection(item);
            _shouldRender = true;
        }
    }

    protected override bool ShouldRender() => _shouldRender;

    /// <summary>
    /// Clearing the flag after every render means the next parent-driven update renders only if
    /// SetParametersAsync finds a change.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        _shouldRender = false;
        base.OnAfterRender(firstRender);
    }

    /// <summary>
    /// Builds the inline style for the narrow bar to the left of the row text. Example: with space
    /// on and a color present, the bar is 5px wide with an 8px right margin and that background
    /// color. With space on and no color, the bar has the same size and no background. With space
    /// off, the result is an empty string.
    /// </summary>
    private string ListSelectionItemStyle(IMaybe<ColorCode> selectionColor)
    {
        if (!MakeItemStyleSpace) return string.Empty;

        if (selectionColor.TryGetValue(out var color))
            return "height: 100%; width: 5px; margin-right: 8px; background-color: "
                 + color.ToWebColor() + "; border-radius: 1px";

        return "height: 100%; width: 5px; margin-right: 8px; border-radius: 1px";
    }

    /// <summary>
    /// Sequence numbers are fixed literals that are unique across both branches, which Blazor's
    /// diffing uses to match frames between renders. A view model that is neither a category nor a
    /// row renders nothing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (ViewModel is ListSelectionFullscreenCategoryViewModel category)
        {
            __builder.OpenComponent<MudBlazor.MudButton>(0);
            __builder.AddComponentParameter(1, "Class", "listSelectionCategoryContainer");
            __builder.AddComponentParameter(2, "id", IndexId);
            // Category clicks call the category's OnClick directly and do not raise _shouldRender,
            // so this header redraws only when SetParametersAsync sees a different ViewModel.
            __builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, category.OnClick));
            __builder.AddComponentParameter(4, "Style", "max-width: 100%;");
            __builder.AddAttribute(5, "ChildContent", (RenderFragment)((rb) => {
                rb.OpenElement(6, "div");
                rb.AddAttribute(7, "class", "listSelectionCategory");
                rb.OpenComponent<MudBlazor.MudText>(8);
                rb.AddComponentParameter(9, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(Typo.overline));
                rb.AddComponentParameter(10, "Class", "listSelectionCategoryHeader");
                rb.AddAttribute(11, "ChildContent", (RenderFragment)((rb2) => {
                    rb2.AddContent(12, category.Title);
                }));
                rb.CloseComponent();
                rb.CloseElement();
                rb.AddMarkupContent(13, "\r\n        ");
                rb.OpenComponent<MudBlazor.MudIcon>(14);
                // The Icon parameter receives raw SVG path markup chosen by the collapsed flag.
                rb.AddComponentParameter(15, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(CategoryIcon(category.IsCollapsed)));
                rb.AddComponentParameter(16, "Style", "display: inline-block; margin-left: auto; margin-right: 8px");
                rb.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(17, "\r\n    ");
            __builder.OpenComponent<MudBlazor.MudDivider>(18);
            __builder.CloseComponent();
        }
        else if (ViewModel is ListSelectionFullscreenRowViewModel itemRow)
        {
            // A row draws a divider above itself unless IsFirstInCategory is set; the category
            // branch renders its own divider after the header.
            if (!itemRow.IsFirstInCategory)
            {
                __builder.OpenComponent<MudBlazor.MudDivider>(19);
                __builder.CloseComponent();
            }
            __builder.OpenComponent<MudBlazor.MudButton>(20);
            __builder.AddComponentParameter(21, "Class", "listSelectionListItemContainer");
            __builder.AddComponentParameter(22, "id", IndexId);
            __builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateSelection));
            __builder.AddAttribute(24, "ChildContent", (RenderFragment)((rb) => {
                rb.OpenElement(25, "div");
                rb.AddAttribute(26, "class", "listSelectionListItem");
                {
                    rb.OpenElement(27, "div");
                    rb.AddAttribute(28, "class", "blueColor");
                    rb.AddAttribute(29, "style", "height: 20px;");
                    rb.OpenComponent<MudBlazor.MudIcon>(30);
                    rb.AddComponentParameter(31, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(Size.Small));
                    // The icon and its color both follow itemRow.IsSelected as read at render
                    // time, not the cached _selected.
                    rb.AddComponentParameter(32, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(SelectionIcon(itemRow.IsSelected)));
                    rb.AddComponentParameter(33, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(SelectionColor(itemRow.IsSelected)));
                    rb.CloseComponent();
                    rb.CloseElement();
                }
                rb.AddMarkupContent(34, "\r\n            ");
                rb.OpenElement(35, "div");
                rb.AddAttribute(36, "style", "margin-left: 16px; display: flex;");
                {
                    rb.OpenElement(37, "div");
                    rb.AddAttribute(38, "style", "float: left");
                    rb.OpenElement(39, "div");
                    rb.AddAttribute(40, "style", ListSelectionItemStyle(itemRow.Color));
                    rb.CloseElement();
                    rb.CloseElement();
                }
                rb.AddMarkupContent(41, "\r\n                ");
                rb.OpenElement(42, "div");
                rb.AddAttribute(43, "style", "float: right; text-align: left; word-break: break-word;");
                rb.OpenComponent<MudBlazor.MudText>(44);
                rb.AddComponentParameter(45, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(Typo.body1));
                rb.AddAttribute(46, "ChildContent", (RenderFragment)((rb2) => {
                    rb2.AddContent(47, itemRow.LargeText);
                }));
                rb.CloseComponent();
                rb.AddMarkupContent(48, "\r\n                    ");
                rb.OpenComponent<MudBlazor.MudText>(49);
                rb.AddComponentParameter(50, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(Typo.body2));
                rb.AddAttribute(51, "ChildContent", (RenderFragment)((rb2) => {
                    rb2.AddContent(52, itemRow.SmallText);
                }));
                rb.CloseComponent();
                rb.CloseElement();
                rb.CloseElement();
                rb.CloseElement();
            }));
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Returns one of two SVG path strings for the header icon, depending on collapsed.
    /// </summary>
    private string CategoryIcon(bool collapsed) => collapsed
        ? "<path d=\"M8.12 9.29 12 13.17l3.88-3.88c.39-.39 1.02-.39 1.41 0 .39.39.39 1.02 0 1.41l-4.59 4.59c-.39.39-1.02.39-1.41 0L6.7 10.7c-.39-.39-.39-1.02 0-1.41.39-.38 1.03-.39 1.42 0z\"/>"
        : "<path d=\"M8.12 14.71 12 10.83l3.88 3.88c.39.39 1.02.39 1.41 0 .39-.39.39-1.02 0-1.41L12.7 8.71c-.39-.39-1.02-.39-1.41 0L6.7 13.3c-.39.39-.39 1.02 0 1.41.39.38 1.03.39 1.42 0z\"/>";

    private MudBlazor.Color SelectionColor(bool isSelected) =>
        isSelected ? MudBlazor.Color.Primary : MudBlazor.Color.Default;

    /// <summary>
    /// AllowMulti picks the icon set, and isSelected picks the variant within that set.
    /// </summary>
    private string SelectionIcon(bool isSelected) =>
        AllowMulti ? CheckBoxMultiSelectIcon(isSelected) : CheckBoxSingleSelectIcon(isSelected);

    private string CheckBoxSingleSelectIcon(bool isSelected) => isSelected
        ? "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/><circle cx=\"12\" cy=\"12\" r=\"5\"/>"
        : "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/>";

    private string CheckBoxMultiSelectIcon(bool isSelected) => isSelected
        ? "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-8.29 13.29c-.39.39-1.02.39-1.41 0L5.71 12.7c-.39-.39-.39-1.02 0-1.41.39-.39 1.02-.39 1.41 0L10 14.17l6.88-6.88c.39-.39 1.02-.39 1.41 0 .39.39.39 1.02 0 1.41l-7.58 7.59z\"/>"
        : "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18 19H6c-.55 0-1-.45-1-1V6c0-.55.45-1 1-1h12c.55 0 1 .45 1 1v12c0 .55-.45 1-1 1zm1-16H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z\"/>";
}
