/*
 * Renders a StaticTextViewModel's Text as body text. After each render ShouldRender turns false,
 * and only ViewModelChanged turns it back on. Re-render requests are skipped while the flag is
 * false, and nothing else in this class sets it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class StaticText : BaseControl<StaticTextViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (TryGetViewModel(out var model))
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.body1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(3, model.Text)));
            builder.CloseComponent();
        }
    }

    protected override bool ShouldRender() => _shouldRender;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        _shouldRender = false;
        await base.OnAfterRenderAsync(firstRender);
    }

    private bool _shouldRender = true;

    protected override void ViewModelChanged(StaticTextViewModel model)
    {
        _shouldRender = true;
    }
}
