// Stand-in for Syncfusion's SfComboBox (see SyncfusionBlazor.cs): the drop-down list; with
// AllowFiltering it is a text box with a list of the items' texts that narrows as one types, and
// picking a text selects its item.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns;

public class SfComboBox<TValue, TItem> : SfDropDownList<TValue, TItem>
{
    [Parameter] public string PopupHeight { get; set; }
    [Parameter] public bool AllowFiltering { get; set; }

    protected override bool RenderAsComboBox => AllowFiltering;
}
