/*
 * Wraps the page Body in a bare MudLayout. The sequence numbers 0 to 2 are fixed literals so
 * Blazor's diffing can match frames between renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace ElbeRix.Flow.Client.SharedWebComponents.Layouts;

public class ExecutionViewLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutContent => layoutContent.AddContent(2, Body)));
        builder.CloseComponent();
    }
}
