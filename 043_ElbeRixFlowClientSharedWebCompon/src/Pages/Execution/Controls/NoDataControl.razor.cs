/*
 * Shows the view model's Text as centered body text inside a dashed grey border, and renders
 * nothing when no view model is available.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class NoDataControl : BaseControl<GenericNoDataIndicatorViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (TryGetViewModel(out var model))
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.body1);
            builder.AddComponentParameter(2, "Style",
                "padding: 16px 8px; text-align: center; width: 100%; border: 1px dashed dimgrey; border-radius: 3px");
            // The text is passed as a child-content fragment, which reads model.Text when the
            // fragment is rendered.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(4, model.Text)));
            builder.CloseComponent();
        }
    }
}
