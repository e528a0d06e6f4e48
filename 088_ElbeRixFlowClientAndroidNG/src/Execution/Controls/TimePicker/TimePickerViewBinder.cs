/*
 * Binds the time picker layout to a TimePickerView, keeping the presenter in its own interface
 * type so that Bind can pass it to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.TimePicker;

public class TimePickerViewBinder : ControlBinder<TimePickerView>
{
    private readonly ITimePickerPresenter _presenter;

    public TimePickerViewBinder(ITimePickerPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_time_picker;

    protected override void Bind(TimePickerView view) => view.Inject(_presenter);
}
