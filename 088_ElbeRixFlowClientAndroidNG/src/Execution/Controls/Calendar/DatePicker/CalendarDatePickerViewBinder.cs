/*
 * Binds a CalendarDatePickerView to its presenter: the constructor gives the presenter to the
 * ControlBinder base and keeps it, ResourceId names control_calendar_date_picker, and Bind passes
 * the presenter to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.DatePicker;

public class CalendarDatePickerViewBinder : ControlBinder<CalendarDatePickerView>
{
    private readonly ICalendarDatePickerPresenter _presenter;

    public CalendarDatePickerViewBinder(ICalendarDatePickerPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_calendar_date_picker;

    protected override void Bind(CalendarDatePickerView view) => view.Inject(_presenter);
}
