/*
 * Renders a step button for a UserStepButtonViewModel inside a div, filled when the model is the
 * default and outlined otherwise, with colors taken from ButtonColor. Clicks are passed to the
 * model's ClickCommand. The command's CanExecuteChanged event only triggers a re-render, while the
 * disabled state is read from model.Enabled.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using MudBlazor;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class UserStepButton : BaseControl<UserStepButtonViewModel>
{
    [Inject] private IColorHelper ColorHelper { get; set; }

    /// <summary>
    /// Must stay paired with UnregisterEvents. The handler is a method on this component, so a
    /// subscription left on the command keeps the component referenced from it.
    /// </summary>
    protected override void RegisterEvents(UserStepButtonViewModel model)
    {
        model.ClickCommand.CanExecuteChanged += ExecuteChanged;
    }

    protected override void UnregisterEvents(UserStepButtonViewModel model)
    {
        model.ClickCommand.CanExecuteChanged -= ExecuteChanged;
    }

    public bool IsDisabled(UserStepButtonViewModel model) => !model.Enabled;

    private Variant ButtonVariant(UserStepButtonViewModel model) => model.IsDefault
                                                                        ? Variant.Filled
                                                                        : Variant.Outlined;

    /// <summary>
    /// Example, with C as ButtonColor.ToWebColor(): a default button gets "background-color: C;
    /// color: K;", where K is the contrast color that ColorHelper derives from C. Any other button
    /// gets "border-color: C; color: C;".
    /// </summary>
    private string ButtonColorStyling(UserStepButtonViewModel model) => 
        BackgroundOrBorderStyling(model) + 
        TextColorStyling(model);

    private string BackgroundOrBorderStyling(UserStepButtonViewModel model) =>
        model.IsDefault 
            ? "background-color: " + model.ButtonColor.ToWebColor() + "; "
            : "border-color: "     + model.ButtonColor.ToWebColor() + "; ";

    private string TextColorStyling(UserStepButtonViewModel model) =>
        model.IsDefault 
            ? "color: " + ColorHelper.GetContrastRgbColor(model.ButtonColor.ToWebColor()) + ";" 
            : "color: " + model.ButtonColor.ToWebColor() + ";";

    /// <summary>
    /// The event can be raised outside the renderer's context, so StateHasChanged is marshalled
    /// through InvokeAsync. The method is async void so that it can await while still matching the
    /// EventHandler signature.
    /// </summary>
    private async void ExecuteChanged(object sender, EventArgs _)
    {
        await InvokeAsync(StateHasChanged);
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Nothing is rendered until a view model is available.
        if (TryGetViewModel(out UserStepButtonViewModel model))
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "user-step-buttons");
            __builder.OpenComponent<MudBlazor.MudButton>(2);
            __builder.AddComponentParameter(3, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(ButtonVariant(model)));
            __builder.AddComponentParameter(4, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsDisabled(model)));
            __builder.AddComponentParameter(5, "Style", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ButtonColorStyling(model)));
            // The callback is bound to this component, so the component re-renders after
            // ClickCommand.Execute runs.
            __builder.AddComponentParameter(6, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, model.ClickCommand.Execute)));
            __builder.AddComponentParameter(7, "Class", "user-step-button");
            __builder.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(9, model.Text);
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
    }
}
