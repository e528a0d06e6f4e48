/*
 * Binds the record field layout to a RecordFieldView, keeping the presenter in its own interface
 * type so that Bind can pass it to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.RecordField;

public class RecordFieldViewBinder : ControlBinder<RecordFieldView>
{
    private readonly IRecordFieldPresenter _presenter;

    public RecordFieldViewBinder(IRecordFieldPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_record_field;

    protected override void Bind(RecordFieldView view) => view.Inject(_presenter);
}
