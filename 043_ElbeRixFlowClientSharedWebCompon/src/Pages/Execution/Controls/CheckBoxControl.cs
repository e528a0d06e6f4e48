/*
 * Renders a MudBlazor check box labelled with the model's Prompt and two-way bound to IsChecked,
 * or nothing when no model is available. Focusing the box reports the focus to the model through
 * ControlFocused.
 */
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class CheckBoxControl : BaseControl<CheckBoxViewModel>
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (TryGetViewModel(out CheckBoxViewModel model))
        {
            __builder.OpenComponent<MudCheckBox<bool>>(0);
            __builder.AddComponentParameter(1, "Label", model.Prompt);
            __builder.AddComponentParameter(2, "Color", Color.Primary);
            __builder.AddComponentParameter(3, "UncheckedColor", Color.Default);
            __builder.AddComponentParameter(4, "Style", "margin-left: -14px; word-break: break-word; width: 100%;");
            __builder.AddComponentParameter(5, "onfocus", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, new System.Action(ControlFocused)));
            __builder.AddComponentParameter(6, "Value", model.IsChecked);
            // Each toggle writes the new bool into model.IsChecked, and the current IsChecked
            // supplies the starting value.
            __builder.AddComponentParameter(7, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, new System.Action<bool>((bool __value) => model.IsChecked = __value), model.IsChecked)));
            __builder.CloseComponent();
        }
    }
}
