// Stand-in for Syncfusion Blazor's button settings (see SyncfusionBlazor.cs): where a button's icon sits.
namespace Syncfusion.Blazor.Buttons;

public enum IconPosition
{
    Left,
    Right,
    Top,
    Bottom
}
