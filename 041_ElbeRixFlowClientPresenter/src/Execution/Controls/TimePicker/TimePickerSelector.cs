/*
 * Calls the TimePicker method of the given mapper with the stored presenter, so the mapper decides
 * what a time picker becomes.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker {
  public class TimePickerSelector : IControlSelector {
    private readonly ITimePickerPresenter _presenter;

    public TimePickerSelector(ITimePickerPresenter presenter) {
      _presenter = presenter;
    }

    public T Select<T>(IControlMapper<T> mapper) {
      return mapper.TimePicker(_presenter);
    }
  }
}
