/*
 * Binds a CalendarRowView: the presenter goes to the ControlBinder base and is kept, the layout is
 * control_calendar_row, and Bind passes the presenter to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.Row;

public class CalendarRowViewBinder : ControlBinder<CalendarRowView>
{
    private readonly ICalendarRowPresenter _presenter;

    public CalendarRowViewBinder(ICalendarRowPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_calendar_row;

    protected override void Bind(CalendarRowView view) => view.Inject(_presenter);
}
