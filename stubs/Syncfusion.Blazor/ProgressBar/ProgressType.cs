// Stand-in for Syncfusion Blazor's progress bar shapes (see SyncfusionBlazor.cs).
namespace Syncfusion.Blazor.ProgressBar;

public enum ProgressType
{
    Circular
}
