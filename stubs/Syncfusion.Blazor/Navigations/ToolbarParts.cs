// Stand-in for Syncfusion's toolbar item model and click arguments (Syncfusion.Blazor.Navigations), which
// the image editor (007) and 043's image annotation page use.
namespace Syncfusion.Blazor.Navigations;

public enum ItemAlign
{
    Left,
    Center,
    Right
}

public class ItemModel
{
    public string Id { get; set; }
    public string Text { get; set; }
    public string TooltipText { get; set; }
    public string PrefixIcon { get; set; }
    public string SuffixIcon { get; set; }
    public ItemAlign Align { get; set; }
}

public class ClickEventArgs
{
    public ItemModel Item { get; set; }
}
