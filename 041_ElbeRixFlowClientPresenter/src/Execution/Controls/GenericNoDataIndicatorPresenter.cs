/*
 * Presenter for a no-data indicator; it keeps the text given at construction and passes it to the
 * view once, in Initialize.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls {
  public class GenericNoDataIndicatorPresenter : ControlPresenter<IGenericNoDataIndicatorView>, IGenericNoDataIndicatorPresenter {
    private readonly string _text;

    public GenericNoDataIndicatorPresenter(string text) {
      _text = text;
    }

    public override void Initialize(IGenericNoDataIndicatorView view) {
      view.Initialize(_text);
    }
  }
}
