/*
 * Renders a prompt and a CustomTimePicker for a TimerPickerViewModel. A local TimeSpan (_time)
 * feeds the picker and is converted to and from the view model's DateTime through ticks.
 * ViewModelChanged seeds _time from the model, and falls back to the current time of day when
 * empty values are not allowed. The dialog offers Clear (only when AllowEmpty is set), Cancel and
 * OK. The surrounding div adds Alt+ArrowDown to open the picker and Escape to close it. The mask,
 * format and AM/PM setting are taken from TimePickerFormatHelper once per instance, in field
 * initialisers.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Components;
using ElbeRix.Flow.Client.SharedWebComponents.Helpers.TimeFormat;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class TimePickerControl : BaseControl<TimerPickerViewModel>
{
    /// <summary>
    /// Assigned by the reference capture during rendering. It is null before the first render,
    /// which is why every handler checks it.
    /// </summary>
    private CustomTimePicker? _picker;
    private TimeSpan? _time;
    private IMask _timePatternMask = TimePickerFormatHelper.GetMudBlazorMask();
    private string _timeFormat = TimePickerFormatHelper.TimeFormat;
    private bool _isAmPm = TimePickerFormatHelper.IsAmPm;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!TryGetViewModel(out TimerPickerViewModel? model))
        {
            return;
        }

        builder.OpenComponent<ControlPrompt>(0);
        builder.AddComponentParameter(1, "Prompt", model.Prompt);
        builder.CloseComponent();

        builder.AddMarkupContent(2, "\r\n    ");

        builder.OpenElement(3, "div");
        // The handler sits on the wrapper div, so key presses inside the picker's input bubble up
        // to it.
        builder.AddAttribute(4, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDown));

        builder.OpenComponent<CustomTimePicker>(5);
        builder.AddComponentParameter(6, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, ControlFocused));
        // Opening the dialog is reported as focus, just like focusing the input.
        builder.AddComponentParameter(7, "PickerOpened", EventCallback.Factory.Create(this, ControlFocused));
        builder.AddComponentParameter(8, "Culture", CultureInfo.CurrentUICulture);
        builder.AddComponentParameter(9, "Mask", _timePatternMask);
        builder.AddComponentParameter(10, "TimeFormat", _timeFormat);
        builder.AddComponentParameter(11, "AmPm", _isAmPm);
        builder.AddComponentParameter(12, "Editable", true);
        builder.AddComponentParameter(13, "PickerVariant", PickerVariant.Dialog);
        builder.AddComponentParameter(14, "AutoClose", true);
        builder.AddComponentParameter(15, "Margin", Margin.Dense);
        builder.AddComponentParameter(16, "Variant", Variant.Outlined);
        builder.AddComponentParameter(17, "TimeChanged", EventCallback.Factory.Create<TimeSpan?>(this, OnTimeChanged));
        builder.AddComponentParameter(18, "Time", _time);
        builder.AddAttribute(19, "PickerActions", (RenderFragment<MudPicker<TimeSpan?>>)(context => actions =>
        {
            // The Clear button is rendered only when the model allows an empty value.
            if (model.AllowEmpty)
            {
                actions.OpenComponent<MudButton>(20);
                actions.AddComponentParameter(21, "Class", "mr-auto align-self-start");
                actions.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearAsync));
                actions.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(24, model.Strings.Clear)));
                actions.CloseComponent();
            }

            actions.OpenComponent<MudButton>(25);
            actions.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPickerClose));
            actions.AddAttribute(27, "ChildContent", (RenderFragment)(text => text.AddContent(28, model.Strings.Cancel)));
            actions.CloseComponent();

            actions.AddMarkupContent(29, "\r\n                ");

            actions.OpenComponent<MudButton>(30);
            actions.AddComponentParameter(31, "Color", Color.Primary);
            actions.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
            actions.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(34, model.Strings.OK)));
            actions.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(35, value => _picker = (CustomTimePicker)value);
        builder.CloseComponent();

        builder.CloseElement();
    }

    protected override void ViewModelChanged(TimerPickerViewModel model)
    {
        if (model.AllowEmpty)
        {
            // An empty model value stays empty here, so the picker shows no time.
            _time = model.Value.HasValue ? new TimeSpan(model.Value.Value.Ticks) : null;
        }
        else
        {
            // When an empty value is not allowed, a missing model value is replaced by the current
            // local time of day. The model itself is not updated.
            _time = model.Value.HasValue ? new TimeSpan(model.Value.Value.Ticks) : DateTime.Now.TimeOfDay;
        }
    }

    private void OnTimeChanged(TimeSpan? time)
    {
        _time = time;
        if (TryGetViewModel(out TimerPickerViewModel? model))
        {
            // The TimeSpan's ticks become a DateTime on the first calendar day. For example, 14:30
            // is stored as 0001-01-01 14:30. A cleared picker stores null.
            model.Value = _time.HasValue
                ? new DateTime(_time.Value.Ticks)
                : null;
        }
    }

    private async Task OnKeyDown(KeyboardEventArgs args)
    {
        // Auto-repeated key events are ignored, so holding a key does not reopen or reclose the
        // picker.
        if (_picker == null || args.Repeat)
        {
            return;
        }

        switch (args.Key)
        {
            case "ArrowDown":
                if (args.AltKey)
                {
                    await _picker.OpenAsync();
                }

                break;
            case "Escape":
                await _picker.CloseAsync();
                break;
        }
    }

    private async Task ClearAsync()
    {
        if (_picker == null)
        {
            return;
        }

        // The picker is cleared first, then the view model's ClearCommand runs if a model is
        // present.
        await _picker.ClearAsync();
        TryGetViewModel().IfSome(model => model.ClearCommand.Execute(null));
    }

    private async Task SaveAsync()
    {
        // The dialog is closed before the model is written.
        if (_picker != null)
        {
            await _picker.CloseAsync();
        }

        // Saving with no time selected leaves the view model's Value unchanged.
        if (_time.HasValue)
        {
            TryGetViewModel().IfSome(model => model.Value = new DateTime(_time.Value.Ticks));
        }
    }

    private void OnPickerClose()
    {
        // Cancel only closes the dialog. It does not itself write _time or the view model.
        _picker?.CloseAsync(false);
    }
}
