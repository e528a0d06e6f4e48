/*
 * Shows a list view model's prompt in a padded block, followed by a layout div holding a
 * ListPresentationControl that receives the same view model. Nothing is rendered when no view
 * model is available. The inner control does its own paging, scrolling and row click handling, so
 * this control only supplies the prompt and the layout.
 */
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ListPresentationGroupedListControl : BaseControl<ListPresentationListViewModel>
{
    protected override void BuildRenderTree(
        Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (TryGetViewModel(out var model)) {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", "padding-bottom: 12px;");
            __builder.OpenComponent<ControlPrompt>(2);
            __builder.AddComponentParameter(3, "Prompt", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(model.Prompt));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(4, "\r\n    ");
            __builder.OpenElement(5, "div");
            __builder.AddAttribute(6, "class", "listPresentationLayout");
            // The inner control gets the same model instance this control holds, so both render
            // from one object.
            __builder.OpenComponent<ListPresentationControl>(7);
            // TypeCheck<ControlViewModel> matches the parameter type; the child control reads it
            // as a list view model again.
            __builder.AddComponentParameter(8, "ViewModel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ControlViewModel>(model));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
    }
}
