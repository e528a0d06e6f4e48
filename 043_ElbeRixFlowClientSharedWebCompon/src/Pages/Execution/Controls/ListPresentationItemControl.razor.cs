/*
 * Shows one list item as a block with an optional colored dot, a large text line and an optional
 * small text line. A click runs the item's ClickCommand, and the pointer cursor shows only when
 * the item has a hyperlink.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ListPresentationItemControl : BaseControl<ListPresentationItemViewModel>
{
    protected override void BuildRenderTree(
        Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (TryGetViewModel(out var model)) {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", ClickStyle(model));
            // The click handler is attached whether or not the item has a hyperlink, and the mouse
            // event args become the command parameter; only the cursor style depends on
            // HasHyperlink.
            __builder.AddAttribute(2, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>(this, new System.Action<MouseEventArgs>(model.ClickCommand.Execute)));
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "style", "display: inline-block; vertical-align: top;");
            ElbeRix.Flow.Client.Presenter.Values.ColorCode c;
            // ItemStyle is optional; when it holds a color, the dot is drawn in that color
            // converted by ToWebColor.
            if (model.ItemStyle.TryGetValue(out c))
            {
                __builder.OpenElement(5, "span");
                __builder.AddAttribute(6, "class", "dot");
                __builder.AddAttribute(7, "style", "background-color: " + c.ToWebColor() + ";");
                __builder.CloseElement();
            }
            else if (model.MakeItemStyleSpace == true) {
                __builder.AddMarkupContent(8, "<span class=\"dot\" style=\"background-color: white;\"></span>");
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(9, "\r\n        ");
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "style", "display: inline-block;");
            __builder.OpenElement(12, "p");
            __builder.AddContent(13, model.LargeText);
            __builder.CloseElement();
            // The small text paragraph is left out when the text is null, empty or only
            // whitespace.
            if (!string.IsNullOrWhiteSpace(model.SmallText)) {
                __builder.OpenElement(14, "p");
                __builder.AddContent(15, model.SmallText);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    private string ClickStyle(ListPresentationItemViewModel model) => !model.HasHyperlink ? string.Empty : "cursor: pointer;";
}
