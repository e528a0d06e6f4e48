/*
 * Presents one user-step button. Initialize passes the querist's text, enablement, default flag
 * and color to the view, and OnClicked wraps the action given at construction.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls {
  public class UserStepButtonPresenter : ControlPresenter<IUserStepButtonView>, IUserStepButtonPresenter {
    private readonly IUserStepButtonQuerist _querist;

    public UserStepButtonPresenter(IUserStepButtonQuerist querist, System.Func<Task> action) {
      _querist = querist;
      OnClicked = new UICommand(action);
    }

    public IUICommand OnClicked { get; }

    public override void Initialize(IUserStepButtonView view) {
      view.Initialize(_querist.Text(), _querist.IsEnabled(), _querist.IsDefault(),
        _querist.ThemeColorCodeForButton());
    }

    public void UpdateEnabledness() {
      // Queries the querist again at call time, so a change in enablement after Initialize reaches
      // the view only when this method is called.
      View.Post(v => v.UpdateEnabledness(_querist.IsEnabled()));
    }

    public IControlSelector CreateSelector() {
      return new UserStepButtonSelector(this);
    }
  }
}
