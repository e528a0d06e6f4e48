/*
 * Renders the view model's Text as one styled paragraph; when no view model is available, nothing
 * is rendered.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ListPresentationCategoryControl : BaseControl<ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListPresentationCategoryViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (TryGetViewModel(out var model))
        {
            // Padding classes and fixed colours set this paragraph apart as a category heading
            // row.
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "pl-2 py-1");
            builder.AddAttribute(2, "style", "color: #444444; background-color: #ECEDEC");
            builder.AddContent(3, model.Text);
            builder.CloseElement();
        }
    }
}
