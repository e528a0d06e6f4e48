/*
 * Shows a day picker held between a first and a last day, and reports each day the user picks to
 * the presenter as a Day. Inject stores the presenter and starts OnInitialize. Initialize sets the
 * limits, attaches the DateChanged handler and then runs OnStarted. Started moves the picker to a
 * month and day. The _updating flag, shared by Started and the handler, keeps a move made by code
 * from being sent back as a pick.
 */
using Android.Content;
using Android.Util;
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.DatePicker;

/// <summary>
/// The day picker of a calendar: a picked day goes to the presenter.
/// </summary>
public class CalendarDatePickerView : ControlBase, ICalendarDatePickerView
{
    /// <summary>
    /// Null until Inject runs, so the handlers and ControlPresenter must not be used before then.
    /// </summary>
    private ICalendarDatePickerPresenter _presenter = null!;

    public CalendarDatePickerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(ICalendarDatePickerPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    /// <summary>
    /// True only while Started moves the picker. Android's UpdateDate raises DateChanged, and the
    /// handler skips those events.
    /// </summary>
    private bool _updating;

    private global::Android.Widget.DatePicker Picker => GetView<global::Android.Widget.DatePicker>(Resource.Id.calendarDatePickerValue)!;

    public void Initialize(Day minDay, Day maxDay)
    {
        // DatePicker takes its limits as Unix milliseconds.
        Picker.MinDate = new DateTimeOffset(minDay.ToDateTime()).ToUnixTimeMilliseconds();
        Picker.MaxDate = new DateTimeOffset(maxDay.ToDateTime()).ToUnixTimeMilliseconds();
        Picker.DateChanged += (_, e) =>
        {
            if (!_updating)
            {
                // Android months run 0 to 11 and Day months run 1 to 12, so a pick of month 0, day
                // 5 becomes Day(year, 1, 5).
                _presenter.OnChangeDate.Start(new Day(e.Year, e.MonthOfYear + 1, e.DayOfMonth));
            }
        };
        _presenter.OnStarted.Run();
    }

    public void Started(MonthOverview month, IReadOnlyList<MonthOverview> cachedMonths, int selectedDayOfMonth)
    {
        _updating = true;
        // Month - 1 undoes the same offset: a MonthOverview with Month 3 puts the picker on index
        // 2.
        Picker.UpdateDate(month.Year, month.Month - 1, selectedDayOfMonth);
        _updating = false;
    }

    public void Update(MonthOverview month, IReadOnlyList<MonthOverview> cachedMonths) { }

    public void MonthStylesChanged(MonthOverview month) { }
}
