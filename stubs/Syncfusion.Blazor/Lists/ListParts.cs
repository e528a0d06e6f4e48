// Stand-in for Syncfusion Blazor's list view parts (see SyncfusionBlazor.cs): the field settings and
// the checked items SfListView.GetCheckedItemsAsync returns.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Lists;

public class ListViewFieldSettings : ComponentBase
{
    [CascadingParameter] internal IPartHost ListView { get; set; }
    [Parameter] public string Id { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public string IsChecked { get; set; }

    protected override void OnInitialized() => ListView.Add(this);
}

public class SelectedItems<TValue>
{
    public List<TValue> Data { get; set; }
}
