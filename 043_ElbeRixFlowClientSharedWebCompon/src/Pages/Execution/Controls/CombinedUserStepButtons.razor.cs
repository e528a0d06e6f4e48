/*
 * Renders a row of step buttons from a view model, one MudButton per entry in model.Buttons, and
 * sends a click back to the view model as that button's position in the list. Each button's look
 * is worked out on every render from its entry: a default entry becomes a filled button painted in
 * its theme colour, with a text colour chosen by the injected colour helper for contrast. Any
 * other entry becomes an outlined button whose border and text both use the theme colour. Nothing
 * is rendered until a view model is available.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class CombinedUserStepButtons : BaseControl<CombinedUserStepButtonsViewModel>
{
    [Inject] private IColorHelper ColorHelper { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
 // Without a view model the component emits no markup at all.
 if(TryGetViewModel(out var model))
{
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "user-step-buttons");
        // Each button is paired with its index because the styling helpers and the click command
        // both work by position rather than by item.
        foreach ((var button, var index) in model.Buttons.Select((UserStepButtonItem button, int index) => (button, index)))
        {
        __builder.OpenComponent<MudButton>(2);
        __builder.AddComponentParameter(3, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(ButtonVariant(model, index)));
        __builder.AddComponentParameter(4, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsDisabled(button)));
        __builder.AddComponentParameter(5, "Style", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(ButtonColorStyling(model, index)));
        __builder.AddComponentParameter(6, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, BlazorEventUtil.AsNonRenderingEventHandler(() => { 
                                                                   // The lambda captures this iteration's index, so the
                                                                   // first button executes the command with 0, the
                                                                   // second with 1, and so on.
                                                                   model.ClickCommand.Execute(index);
         }))));
        __builder.AddComponentParameter(7, "Class", "user-step-button");
        __builder.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(9, 
             button.Text()
            );
        }
        ));
        __builder.CloseComponent();
        }
        __builder.CloseElement();
}
    }

    private bool IsDisabled(UserStepButtonItem button) => !button.IsEnabled();

    private Variant ButtonVariant(CombinedUserStepButtonsViewModel model, int index) => model.Buttons[index].IsDefault() ? Variant.Filled : Variant.Outlined;

    /// <summary>
    /// Example: a default button whose theme colour converts to #336699 gets "background-color:
    /// #336699; " followed by the colour helper's contrast colour, while a non-default one gets
    /// "border-color: #336699; color: #336699;".
    /// </summary>
    private string ButtonColorStyling(CombinedUserStepButtonsViewModel model, int index) => BackgroundOrBorderStyling(model, index) + TextColorStyling(model, index);

    private string BackgroundOrBorderStyling(CombinedUserStepButtonsViewModel model, int index) => model.Buttons[index].IsDefault() ? "background-color: " + model.Buttons[index].ThemeColorCodeForButton().ToWebColor() + "; " : "border-color: " + model.Buttons[index].ThemeColorCodeForButton().ToWebColor() + "; ";
    private string TextColorStyling(CombinedUserStepButtonsViewModel model, int index) => model.Buttons[index].IsDefault() ? "color: " + ColorHelper.GetContrastRgbColor(model.Buttons[index].ThemeColorCodeForButton().ToWebColor()) + ";" : "color: " + model.Buttons[index].ThemeColorCodeForButton().ToWebColor() + ";";
}
