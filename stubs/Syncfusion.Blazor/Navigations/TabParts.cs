// Stand-in for Syncfusion Blazor's tab parts (see SyncfusionBlazor.cs): the items with their header
// and content, the Selecting event, and the animation settings (the stand-in does not animate).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations;

/// <summary>
/// Tab parts work through the cascading SfTab. Each TabItem adds itself on initialization and
/// removes itself on disposal. TabHeader copies its Text onto its item and calls Tab.Changed, and
/// TabEvents hands over Selecting. The animation parts only store an Effect and render nothing.
/// </summary>
public enum AnimationEffect
{
    None,
    FadeIn
}

public class SelectingEventArgs
{
    public bool IsSwiped { get; set; }

    public bool Cancel { get; set; }
}

public class TabItems : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

/// <summary>One tab: its ChildContent holds the TabHeader, ContentTemplate is shown when selected.</summary>
public class TabItem : ComponentBase, IDisposable
{
    [CascadingParameter] private SfTab Tab { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter] public RenderFragment ContentTemplate { get; set; }

    internal string HeaderText { get; set; }

    protected override void OnInitialized() => Tab.Add(this);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<TabItem>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();
    }

    public void Dispose() => Tab.Remove(this);
}

public class TabHeader : ComponentBase
{
    [CascadingParameter] private TabItem Item { get; set; }
    [CascadingParameter] private SfTab Tab { get; set; }
    [Parameter] public string Text { get; set; }

    protected override void OnParametersSet()
    {
        Item.HeaderText = Text;
        Tab.Changed();
    }
}

public class TabEvents : ComponentBase
{
    [CascadingParameter] private SfTab Tab { get; set; }
    [Parameter] public EventCallback<SelectingEventArgs> Selecting { get; set; }

    protected override void OnParametersSet() => Tab.Selecting = Selecting;
}

public class TabAnimationSettings : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

public class TabAnimationPrevious : ComponentBase
{
    [Parameter] public AnimationEffect Effect { get; set; }
}

public class TabAnimationNext : ComponentBase
{
    [Parameter] public AnimationEffect Effect { get; set; }
}
