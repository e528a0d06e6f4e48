// Stand-in for Syncfusion Blazor's date range picker parts (see SyncfusionBlazor.cs): its change
// event and the preset ranges offered beside the inputs.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Calendars;

public class DateRangePickerEvents<TValue> : ComponentBase
{
    [CascadingParameter] private SfDateRangePicker<TValue> Picker { get; set; }
    [Parameter] public EventCallback<RangePickerEventArgs<TValue>> ValueChange { get; set; }

    protected override void OnParametersSet() => Picker.ValueChange = ValueChange;
}

/// <summary>
/// Empty here, unlike Syncfusion's change arguments, which carry the picked start and end dates.
/// </summary>
public class RangePickerEventArgs<TValue>
{
}

public class DateRangePickerPresets : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

public class DateRangePickerPreset : ComponentBase, IDisposable
{
    [CascadingParameter] internal IPartHost Picker { get; set; }
    [Parameter] public string Label { get; set; }
    [Parameter] public DateTime Start { get; set; }
    [Parameter] public DateTime End { get; set; }

    protected override void OnInitialized() => Picker.Add(this);

    public void Dispose() => Picker.Remove(this);
}
