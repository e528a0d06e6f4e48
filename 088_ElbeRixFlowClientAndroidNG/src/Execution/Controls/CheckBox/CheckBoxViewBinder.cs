/*
 * Binds a CheckBoxView: the presenter goes to the ControlBinder base and is kept, ResourceId names
 * control_check_box, and Bind passes it to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.CheckBox;

public class CheckBoxViewBinder : ControlBinder<CheckBoxView>
{
    private readonly ICheckBoxPresenter _presenter;

    public CheckBoxViewBinder(ICheckBoxPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_check_box;

    protected override void Bind(CheckBoxView view) => view.Inject(_presenter);
}
