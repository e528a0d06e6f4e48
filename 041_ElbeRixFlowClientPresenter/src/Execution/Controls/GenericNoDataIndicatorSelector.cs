/*
 * Calls the GenericNoDataIndicator method of whatever mapper it is given with the stored
 * presenter, so each mapper decides what the indicator becomes.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls {
  internal class GenericNoDataIndicatorSelector : IControlSelector {
    private readonly IGenericNoDataIndicatorPresenter _presenter;

    public GenericNoDataIndicatorSelector(IGenericNoDataIndicatorPresenter presenter) {
      _presenter = presenter;
    }

    public T Select<T>(IControlMapper<T> mapper) {
      return mapper.GenericNoDataIndicator(_presenter);
    }
  }
}
