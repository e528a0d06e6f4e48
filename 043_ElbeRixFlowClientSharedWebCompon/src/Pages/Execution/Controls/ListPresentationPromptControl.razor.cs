/*
 * Shows only the prompt text of a prompt view model through ControlPrompt, and nothing when no
 * view model is available.
 */
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ListPresentationPromptControl : BaseControl<ListPresentationPromptViewModel>
{
    protected override void BuildRenderTree(
        Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (TryGetViewModel(out var model)) {
            __builder.OpenComponent<ControlPrompt>(0);
            __builder.AddComponentParameter(1, "Prompt", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(model.Prompt));
            __builder.CloseComponent();
        }
    }
}
