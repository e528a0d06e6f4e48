/*
 * Places the page Body as the only child content of a MudLayout, with no app bar, drawer or other
 * chrome added around it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace ElbeRix.Flow.Client.SharedWebComponents.Layouts;

public class HomeLayout: LayoutComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutContent => layoutContent.AddContent(2, Body)));
        builder.CloseComponent();
    }
}
