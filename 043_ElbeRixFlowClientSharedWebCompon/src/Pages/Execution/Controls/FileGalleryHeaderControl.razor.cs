/*
 * Shows the gallery header view model's Title through the shared ControlPrompt component, and
 * leaves the tree empty while the base class has no view model.
 */
using Microsoft.AspNetCore.Components.Rendering;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls
{
    public class FileGalleryHeaderControl : BaseControl<FileGalleryHeaderViewModel>
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (TryGetViewModel(out FileGalleryHeaderViewModel model))
            {
                builder.OpenComponent<ControlPrompt>(0);
                builder.AddComponentParameter(1, "Prompt", model.Title);
                builder.CloseComponent();
            }
        }
    }
}
