// Stand-in for Syncfusion Blazor's accordion (see SyncfusionBlazor.cs): items with a header that opens and
// closes their content.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations;

/// <summary>
/// Renders plain div markup with Syncfusion-like class names. Each item flips its own Expanded when
/// its header is clicked, and a parent re-render that passes Expanded sets it back to the passed
/// value.
/// </summary>
public class SfAccordion : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-accordion");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}

public class AccordionItems : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

/// <summary>One item: HeaderTemplate always, ContentTemplate while Expanded; a click on the header toggles it.</summary>
public class AccordionItem : ComponentBase
{
    [Parameter] public bool Expanded { get; set; }
    [Parameter] public RenderFragment HeaderTemplate { get; set; }
    [Parameter] public RenderFragment ContentTemplate { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Expanded ? "e-acrdn-item e-expand-state" : "e-acrdn-item");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "e-acrdn-header");
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, () => Expanded = !Expanded));
        builder.AddContent(5, HeaderTemplate);
        builder.CloseElement();
        if (Expanded)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "e-acrdn-content");
            builder.AddContent(8, ContentTemplate);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
