/*
 * Binds the calendar-adder layout to its view: the base binder receives the presenter, and binding
 * hands that same presenter to the view.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.Adder;

internal class CalendarAdderViewBinder : ControlBinder<CalendarAdderView>
{
    private readonly ICalendarAdderPresenter _presenter;

    public CalendarAdderViewBinder(ICalendarAdderPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_calendar_adder;

    protected override void Bind(CalendarAdderView view) => view.Inject(_presenter);
}
