// Stand-in for Syncfusion Blazor's dashboard layout parts (see SyncfusionBlazor.cs): the panels and
// the layout's resize event (the stand-in does not resize, so it is never raised).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Layouts;

public class DashboardLayoutPanels : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

public class DashboardLayoutPanel : ComponentBase
{
    [CascadingParameter] private SfDashboardLayout Layout { get; set; }
    [Parameter] public string Id { get; set; }
    [Parameter] public int Column { get; set; }
    [Parameter] public int Row { get; set; }
    [Parameter] public int SizeX { get; set; } = 1;
    [Parameter] public int SizeY { get; set; } = 1;
    [Parameter] public RenderFragment ContentTemplate { get; set; }

    /// <summary>
    /// Each panel places itself on a CSS grid here (Column 0 and SizeX 2 give grid-column:1/span 2)
    /// and cannot be dragged or resized, unlike Syncfusion's panels.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", Id);
        builder.AddAttribute(2, "class", "e-panel");
        builder.AddAttribute(3, "style", FormattableString.Invariant(
            $"grid-column:{Column + 1}/span {SizeX};grid-row:{Row + 1}/span {SizeY};aspect-ratio:{SizeX * Layout.CellAspectRatio}/{SizeY};overflow:hidden"));
        builder.AddContent(4, ContentTemplate);
        builder.CloseElement();
    }
}

public class DashboardLayoutEvents : ComponentBase
{
    [Parameter] public EventCallback<ResizeArgs> OnResizeStop { get; set; }
}

public class ResizeArgs
{
    public string Id { get; set; }
}
