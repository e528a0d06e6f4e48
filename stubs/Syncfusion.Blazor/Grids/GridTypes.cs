// Stand-in for Syncfusion Blazor's grid settings (see SyncfusionBlazor.cs): the grid line style and
// the row selection event's arguments.
namespace Syncfusion.Blazor.Grids;

public enum GridLine
{
    Default
}

public class RowSelectEventArgs<TValue>
{
    public TValue Data { get; set; }
}
