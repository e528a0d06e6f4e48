/*
 * Renders the routed page body inside a single MudLayout with nothing around it, building the
 * render tree by hand instead of from markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace ElbeRix.Flow.Client.SharedWebComponents.Layouts;

public class EmptyLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutContent => layoutContent.AddContent(2, Body)));
        builder.CloseComponent();
    }
}
