/*
 * Implements IUserStepButtonQuerist by forwarding each call to the wrapped querist unchanged. It
 * answers text, enablement, default flag and color exactly as that querist does at call time.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls {
  public class UserStepButtonItem : IUserStepButtonQuerist {
    private readonly IUserStepButtonQuerist _querist;

    public UserStepButtonItem(IUserStepButtonQuerist querist) {
      _querist = querist;
    }

    public string Text() {
      return _querist.Text();
    }

    public bool IsEnabled() {
      return _querist.IsEnabled();
    }

    public bool IsDefault() {
      return _querist.IsDefault();
    }

    public ColorCode ThemeColorCodeForButton() {
      return _querist.ThemeColorCodeForButton();
    }
  }
}
