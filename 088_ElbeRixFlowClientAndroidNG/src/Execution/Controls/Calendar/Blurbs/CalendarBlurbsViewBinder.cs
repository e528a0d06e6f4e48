/*
 * Binds a CalendarBlurbsView to its presenter: the constructor hands the presenter to the
 * ControlBinder base and keeps it, ResourceId names the control_calendar_blurbs layout, and Bind
 * passes it to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.Blurbs;

public class CalendarBlurbsViewBinder : ControlBinder<CalendarBlurbsView>
{
    private readonly ICalendarBlurbsPresenter _presenter;

    public CalendarBlurbsViewBinder(ICalendarBlurbsPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_calendar_blurbs;

    protected override void Bind(CalendarBlurbsView view) => view.Inject(_presenter);
}
