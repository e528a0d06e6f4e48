/*
 * Renders a ControlPrompt showing the Text of a ListSelectionPromptViewModel, and renders nothing
 * until the base class can supply that view model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ListSelectionPromptControl : BaseControl<ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionPromptViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Unlike the other list-selection controls, this one adds no events or focus handling; the
        // prompt text is all it shows.
        if (this.TryGetViewModel(out ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionPromptViewModel model))
        {
            __builder.OpenComponent<ControlPrompt>(0);
            __builder.AddAttribute(1, "Prompt", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(model.Text));
            __builder.CloseComponent();
        }
    }
}
