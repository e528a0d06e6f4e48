// Stand-in for Syncfusion Blazor's chart parts (see SyncfusionBlazor.cs): the series, axes and
// settings inside an SfChart. Series and axes register with the chart, which draws them; the other
// parts only take their settings.
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Charts;

public enum ValueType
{
    DateTime
}

public enum ChartSeriesType
{
    Line,
    Area
}

public enum EdgeLabelPlacement
{
    Shift
}

/// <summary>A part that only shows what it holds.</summary>
public abstract class ChartContainer : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

/// <summary>A part that registers with the chart around it while it is shown.</summary>
public abstract class ChartPart : ChartContainer, IDisposable
{
    [CascadingParameter] internal SfChart Chart { get; set; }

    protected override void OnInitialized() => Chart.Add(this);

    public void Dispose() => Chart.Remove(this);
}

public class ChartSeriesCollection : ChartContainer
{
}

public class ChartArea : ChartContainer
{
}

public class ChartSeries : ChartPart
{
    [Parameter] public ChartSeriesType Type { get; set; }
    [Parameter] public IEnumerable DataSource { get; set; }
    [Parameter] public string XName { get; set; }
    [Parameter] public string YName { get; set; }
    [Parameter] public string Name { get; set; }
    [Parameter] public double Width { get; set; } = 1;
    [Parameter] public double Opacity { get; set; } = 1;
    [Parameter] public string Fill { get; set; }
}

public class ChartPrimaryXAxis : ChartPart
{
    [Parameter] public ValueType ValueType { get; set; }
    [Parameter] public string LabelFormat { get; set; }
    [Parameter] public string Title { get; set; }
    [Parameter] public EdgeLabelPlacement EdgeLabelPlacement { get; set; }
}

public class ChartPrimaryYAxis : ChartPart
{
    [Parameter] public string Title { get; set; }
    [Parameter] public object Minimum { get; set; }
    [Parameter] public object Maximum { get; set; }
    [Parameter] public double Interval { get; set; }
    [Parameter] public string LabelFormat { get; set; }
}

public class ChartAreaBorder : ComponentBase
{
    [Parameter] public double Width { get; set; }
}

public class ChartAxisMajorGridLines : ComponentBase
{
    [Parameter] public double Width { get; set; }
}

public class ChartAxisMajorTickLines : ComponentBase
{
    [Parameter] public double Width { get; set; }
}

public class ChartAxisLineStyle : ComponentBase
{
    [Parameter] public double Width { get; set; }
    [Parameter] public string Color { get; set; }
}

public class ChartSeriesAnimation : ComponentBase
{
    [Parameter] public bool Enable { get; set; }
}

public class ChartTooltipSettings : ComponentBase
{
    [Parameter] public bool Enable { get; set; }
}
