/*
 * Renders one chosen list-selection item as a flex row: an optional colored bar, the item text, a
 * small delete icon button and a divider below it. The view model supplies the color, the text and
 * the delete command. Nothing is rendered while no view model is available.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ListSelectionChosenItemControl : BaseControl<ListSelectionChosenItemViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (TryGetViewModel(out var model))
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", "display: flex; align-items: center; padding-top: 4px; padding-bottom: 4px");
            __builder.OpenElement(2, "div");
            __builder.OpenElement(3, "div");
            // The bar's style comes from ListSelectionItemStyle. When the item has no color it
            // gets an empty style, so the inner div has no size and stays invisible.
            __builder.AddAttribute(4, "style", ListSelectionItemStyle(model.ItemColor));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.OpenComponent<MudText>(6);
            __builder.AddComponentParameter(7, "Typo", Typo.body2);
            __builder.AddAttribute(8, "ChildContent", (RenderFragment)(__builder2 => __builder2.AddContent(9, model.Text)));
            __builder.CloseComponent();
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "listSelectionDeleteButton");
            __builder.OpenComponent<MudIconButton>(13);
            __builder.AddComponentParameter(14, "Size", Size.Small);
            // The icon is passed as inline SVG path markup rather than as a named icon constant.
            __builder.AddComponentParameter(15, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18.3 5.71c-.39-.39-1.02-.39-1.41 0L12 10.59 7.11 5.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41L10.59 12 5.7 16.89c-.39.39-.39 1.02 0 1.41.39.39 1.02.39 1.41 0L12 13.41l4.89 4.89c.39.39 1.02.39 1.41 0 .39-.39.39-1.02 0-1.41L13.41 12l4.89-4.89c.38-.38.38-1.02 0-1.4z\"/>");
            __builder.AddComponentParameter(16, "Edge", Edge.Start);
            // A click passes its MouseEventArgs straight to DeleteCommand.Execute, so the command
            // receives the event arguments as its parameter.
            __builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(model.DeleteCommand.Execute)));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.OpenComponent<MudDivider>(19);
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Returns an empty string when the Maybe holds no value. Otherwise it returns a fixed 30px by
    /// 5px rounded bar whose background is the color converted by ToWebColor.
    /// </summary>
    string ListSelectionItemStyle(IMaybe<Presenter.Values.ColorCode> selectionColor) =>
        !selectionColor.TryGetValue(out var color)
            ? string.Empty
            : $"height: 30px; width: 5px; margin-right: 8px; background-color: {color.ToWebColor()}; border-radius: 1px";
}
