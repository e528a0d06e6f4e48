// Stand-in for Syncfusion Blazor's button group selection modes (see SyncfusionBlazor.cs).
namespace Syncfusion.Blazor.SplitButtons;

public enum SelectionMode
{
    Single
}
