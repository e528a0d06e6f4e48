/*
 * Picks a time of day for a step. Initialize shows the title and any given time, then forwards
 * each picker change to the presenter as today's date at the chosen hour and minute. The clear
 * button, shown only when the value may be empty, sends an empty value instead.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.TimePicker;

/// <summary>
/// A time of day: its title, the picked time and a clear button when it may be empty. A picked date goes
/// to the presenter.
/// </summary>
public class TimePickerView : ControlBase, ITimePickerView
{
    private ITimePickerPresenter _presenter = null!;
    private bool _updating;

    public TimePickerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    private global::Android.Widget.TimePicker Picker => GetView<global::Android.Widget.TimePicker>(Resource.Id.timePickerValue)!;

    public void Inject(ITimePickerPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string title, IMaybe<DateTime> value, bool allowEmpty, ITimePickerStrings strings)
    {
        this.TextView(Resource.Id.timePickerTitle).Text = title;
        _updating = true;
        // When no value is given, the picker keeps whatever time it already shows.
        value.IfSome(time => { Picker.Hour = time.Hour; Picker.Minute = time.Minute; });
        _updating = false;
        Picker.TimeChanged += (_, e) =>
        {
            if (!_updating)
            {
                // If 14:30 is picked, the value is today at midnight plus 14 hours plus 30
                // minutes, that is, today at 14:30:00; the date part is the day of the change.
                _presenter.OnSetValue.Start(DateTime.Today.AddHours(e.HourOfDay).AddMinutes(e.Minute).ToSome());
            }
        };
        var clear = this.MaterialButton(Resource.Id.timePickerClear);
        clear.Visibility = allowEmpty ? ViewStates.Visible : ViewStates.Gone;
        // The clear button does not reset the picker; it only sends the presenter an empty value.
        clear.SetOnClickListener(new ActionClickListener(() => _presenter.OnSetValue.Start(Actually.No<DateTime>())));
    }
}
