// Stand-in for Syncfusion Blazor's drop-down parts (see SyncfusionBlazor.cs): which properties of
// the data items give the shown text and the value, the combo box's change event and its arguments.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns;

public class DropDownListFieldSettings : ComponentBase
{
    [CascadingParameter] internal IPartHost DropDown { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public string Value { get; set; }

    protected override void OnParametersSet() => DropDown.Add(this);
}

public class ComboBoxFieldSettings : DropDownListFieldSettings
{
}

public class ComboBoxEvents<TValue, TItem> : ComponentBase
{
    [CascadingParameter] private SfDropDownList<TValue, TItem> DropDown { get; set; }
    [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }

    protected override void OnParametersSet() => DropDown.ValueChange = ValueChange;
}

public class ChangeEventArgs<TValue, TItem>
{
    public TItem ItemData { get; set; }
}
