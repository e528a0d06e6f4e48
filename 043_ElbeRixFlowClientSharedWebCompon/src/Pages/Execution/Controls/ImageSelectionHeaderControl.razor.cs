/*
 * Renders the image selection prompt from the view model's Prompt through ControlPrompt, and
 * renders nothing while the base class has no view model.
 */
using Microsoft.AspNetCore.Components.Rendering;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls
{
    public class ImageSelectionHeaderControl : BaseControl<ImageSelectionHeaderViewModel>
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (TryGetViewModel(out ImageSelectionHeaderViewModel model))
            {
                builder.OpenComponent<ControlPrompt>(0);
                builder.AddComponentParameter(1, "Prompt", model.Prompt);
                builder.CloseComponent();
            }
        }
    }
}
