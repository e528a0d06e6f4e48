// Stand-in for Syncfusion Blazor's grid parts (see SyncfusionBlazor.cs): columns, events and
// settings that register with the SfGrid around them and draw nothing themselves.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Grids;

public class GridColumns : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder) =>
        builder.AddContent(0, ChildContent);
}

/// <summary>Base of the parts that register with the grid once and leave it when removed.</summary>
public abstract class GridPart : ComponentBase, IDisposable
{
    [CascadingParameter] internal IPartHost Grid { get; set; }

    protected override void OnInitialized() => Grid.Add(this);

    public void Dispose() => Grid.Remove(this);
}

public class GridColumn : GridPart
{
    [Parameter] public string Field { get; set; }
    [Parameter] public string HeaderText { get; set; }
    [Parameter] public bool AutoFit { get; set; }
    [Parameter] public string MinWidth { get; set; }
    [Parameter] public bool AllowSorting { get; set; } = true;
    [Parameter] public bool AllowFiltering { get; set; } = true;
    [Parameter] public bool AllowGrouping { get; set; } = true;
    [Parameter] public RenderFragment<object> Template { get; set; }
}

public class GridSelectionSettings : GridPart
{
    [Parameter] public bool PersistSelection { get; set; }
}

public class GridPageSettings : GridPart
{
    [Parameter] public int PageCount { get; set; } = 8;
}

public class GridEvents<TValue> : ComponentBase
{
    [CascadingParameter] private SfGrid<TValue> Grid { get; set; }
    [Parameter] public EventCallback<RowSelectEventArgs<TValue>> RowSelected { get; set; }

    protected override void OnParametersSet() => Grid.RowSelected = RowSelected;
}
