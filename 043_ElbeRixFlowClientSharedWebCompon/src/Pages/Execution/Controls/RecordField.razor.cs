/*
 * Shows a view model's Prompt as a subtitle line above its Value. The value uses the larger h6
 * style when BigText is set and body1 otherwise, and nothing is rendered without a view model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class RecordField : BaseControl<RecordFieldViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (TryGetViewModel(out var model))
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.subtitle2);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(3, model.Prompt)));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(4);
            builder.AddComponentParameter(5, "Typo", GetTypo(model));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(7, model.Value)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Only the value line uses this choice; the prompt is always subtitle2.
    /// </summary>
    private Typo GetTypo(RecordFieldViewModel model)
    {
        return model.BigText ? Typo.h6 : Typo.body1;
    }
}
