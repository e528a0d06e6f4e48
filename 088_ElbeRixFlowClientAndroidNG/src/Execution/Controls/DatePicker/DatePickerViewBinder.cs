/*
 * Binds a DatePickerView to its presenter: the constructor hands it to the ControlBinder base and
 * keeps it, ResourceId names control_date_picker, and Bind calls the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.DatePicker;

public class DatePickerViewBinder : ControlBinder<DatePickerView>
{
    private readonly IDatePickerPresenter _presenter;

    public DatePickerViewBinder(IDatePickerPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_date_picker;

    protected override void Bind(DatePickerView view) => view.Inject(_presenter);
}
