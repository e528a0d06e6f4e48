/*
 * Routes the date picker presenter to mapper.DatePicker, so an IControlMapper visitor can build
 * its date picker result.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker
{
    public class DatePickerSelector : IControlSelector
    {
        private readonly IDatePickerPresenter _presenter;

        public DatePickerSelector(IDatePickerPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) => mapper.DatePicker(_presenter);
    }
}
