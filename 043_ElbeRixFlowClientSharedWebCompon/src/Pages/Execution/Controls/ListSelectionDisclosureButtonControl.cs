/*
 * Renders a list-selection row as an outlined MudBlazor button that holds an optional colored
 * strip, the main text with optional detail text beneath it, and a trailing inline SVG icon.
 * Nothing renders until the base class supplies a ListSelectionDisclosureButtonViewModel. A click
 * first reports focus to the base control and then runs the view model's ClickCommand. TakeFocus
 * scrolls the control into view before focusing it.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ListSelectionDisclosureButtonControl : BaseControl<ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionDisclosureButtonViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // When TryGetViewModel fails, the component renders an empty tree. The integer sequence
        // numbers in every Open and Add call are fixed identities that Blazor's diff uses to match
        // frames between renders, so they must stay unique constant literals.
        if (this.TryGetViewModel(out ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionDisclosureButtonViewModel model))
        {
            __builder.OpenComponent<MudButton>(0);
            // The DOM id comes from the view model's ControlId, not from anything local to this
            // component instance.
            __builder.AddAttribute(1, "id", model.ControlId.ToString());
            __builder.AddAttribute(2, "Class", "listSelectionDisclosureButton");
            __builder.AddAttribute(3, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Variant>(Variant.Outlined));
            // The lambda captures the model from this render pass, so a click acts on the view
            // model that was current when the button was last rendered.
            __builder.AddAttribute(4, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() =>
            {
                this.Clicked(model);
                return;
            }

            ))));
            __builder.AddAttribute(5, "ChildContent", ((Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "style", "cursor: pointer; width: 100%; display: flex; align-items: center");
                ColorCode b;
                // The color strip needs both conditions. If DetailText is blank, or if ItemColor
                // holds no value, no strip is drawn even when the other condition holds. b is read
                // only after TryGetValue has returned true.
                if (!string.IsNullOrWhiteSpace(model.DetailText) && model.ItemColor.TryGetValue(out b))
                {
                    __builder2.OpenElement(8, "div");
                    __builder2.AddAttribute(9, "style", this.ListSelectionItemStyle(b));
                    __builder2.CloseElement();
                }

                // margin-right: auto pushes the icon container to the far edge of the flex row set
                // up above.
                __builder2.OpenElement(10, "div");
                __builder2.AddAttribute(11, "style", "margin-right: auto");
                __builder2.OpenComponent<MudText>(12);
                __builder2.AddAttribute(13, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body1));
                __builder2.AddAttribute(14, "Style", "text-align: left;");
                __builder2.AddAttribute(15, "ChildContent", ((Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(16, model.Text);
                    return;
                }

                )));
                __builder2.CloseComponent();
                // Blank or whitespace-only DetailText is skipped entirely, so such a row shows
                // only Text and, by the rule above, no strip.
                if (!string.IsNullOrWhiteSpace(model.DetailText))
                {
                    __builder2.OpenComponent<MudText>(17);
                    __builder2.AddAttribute(18, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body2));
                    __builder2.AddAttribute(19, "Style", "text-align: left;");
                    __builder2.AddAttribute(20, "ChildContent", ((Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(21, model.DetailText);
                        return;
                    }

                    )));
                    __builder2.CloseComponent();
                }

                __builder2.CloseElement();
                __builder2.AddMarkupContent(22, "\r\n            ");
                __builder2.OpenElement(23, "div");
                __builder2.AddAttribute(24, "style", "margin-left: auto; line-height: 0");
                __builder2.OpenComponent<MudIcon>(25);
                // Icon takes raw SVG path markup passed as a plain string.
                __builder2.AddAttribute(26, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M9.29 15.88L13.17 12 9.29 8.12c-.39-.39-.39-1.02 0-1.41.39-.39 1.02-.39 1.41 0l4.59 4.59c.39.39.39 1.02 0 1.41L10.7 17.3c-.39.39-1.02.39-1.41 0-.38-.39-.39-1.03 0-1.42z\"/>"));
                __builder2.AddAttribute(27, "Style", "vertical-align: middle");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                return;
            }

            )));
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Builds the strip's inline style: a bar 42px tall and 5px wide, with 8px of space before the
    /// text. Its background is whatever ToWebColor returns for the color.
    /// </summary>
    private string ListSelectionItemStyle(ElbeRix.Flow.Client.Presenter.Values.ColorCode color) => 
        "height: 42px; width: 5px; margin-right: 8px; background-color: " + color.ToWebColor() + "; border-radius: 1px";

    /// <summary>
    /// Scrolling completes before focus is requested, so the focus call targets an element that is
    /// already in view.
    /// </summary>
    protected override async ValueTask TakeFocus()
    {
        await ScrollToControlAsync();
        await FocusControlAsync();
    }

    /// <summary>
    /// ControlFocused runs before the command, so the base control's focus handling precedes
    /// whatever ClickCommand does. The command is always executed with a null parameter.
    /// </summary>
    private void Clicked(ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionDisclosureButtonViewModel model)
    {
        ControlFocused();
        model.ClickCommand.Execute(null);
    }
}
