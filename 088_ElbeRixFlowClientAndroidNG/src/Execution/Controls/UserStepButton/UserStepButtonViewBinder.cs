/*
 * Binds the user step button item layout to a UserStepButtonView, keeping the presenter in its own
 * interface type so that Bind can pass it to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.UserStepButton;

internal class UserStepButtonViewBinder : ControlBinder<UserStepButtonView>
{
    private readonly IUserStepButtonPresenter _presenter;

    public UserStepButtonViewBinder(IUserStepButtonPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.item_control_user_step_button;

    protected override void Bind(UserStepButtonView view) => view.Inject(_presenter);
}
