/*
 * Shows a titled Android date picker with its initial date and reports each date the user picks,
 * or a clear, to the presenter as a maybe-value. Inject stores the presenter and starts its
 * initialization, and the event handlers wired in Initialize use that stored presenter.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.DatePicker;

/// <summary>
/// A date: its title, the picked date and a clear button when it may be empty. A picked date goes
/// to the presenter.
/// </summary>
public class DatePickerView : ControlBase, IDatePickerView
{
    private IDatePickerPresenter _presenter = null!;
    /// <summary>
    /// Set while the code itself moves the picker, so DateChanged does not send the initial value
    /// back to the presenter as a user edit.
    /// </summary>
    private bool _updating;

    public DatePickerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    private global::Android.Widget.DatePicker Picker => GetView<global::Android.Widget.DatePicker>(Resource.Id.datePickerValue)!;

    public void Inject(IDatePickerPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string title, IMaybe<DateTime> value, bool allowEmpty, IDateTimeStrings strings)
    {
        this.TextView(Resource.Id.datePickerTitle).Text = title;
        _updating = true;
        // Android months are zero-based, so 15 March (Month 3) becomes UpdateDate(year, 2, 15),
        // and the handler adds one back.
        value.IfSome(date => Picker.UpdateDate(date.Year, date.Month - 1, date.Day));
        _updating = false;
        Picker.DateChanged += (_, e) =>
        {
            if (!_updating)
            {
                _presenter.OnSetValue.Start(new DateTime(e.Year, e.MonthOfYear + 1, e.DayOfMonth).ToSome());
            }
        };
        var clear = this.MaterialButton(Resource.Id.datePickerClear);
        clear.Visibility = allowEmpty ? ViewStates.Visible : ViewStates.Gone;
        // Sends an empty value; the button is hidden when empty is not allowed.
        clear.SetOnClickListener(new ActionClickListener(() => _presenter.OnSetValue.Start(Actually.No<DateTime>())));
    }
}
