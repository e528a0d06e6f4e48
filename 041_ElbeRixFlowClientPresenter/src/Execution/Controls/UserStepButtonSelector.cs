/*
 * Calls the UserStepButton method of the given mapper with the stored presenter, as produced by
 * UserStepButtonPresenter.CreateSelector.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls {
  public class UserStepButtonSelector : IControlSelector {
    private readonly IUserStepButtonPresenter _presenter;

    public UserStepButtonSelector(IUserStepButtonPresenter presenter) {
      _presenter = presenter;
    }

    public T Select<T>(IControlMapper<T> mapper) {
      return mapper.UserStepButton(_presenter);
    }
  }
}
