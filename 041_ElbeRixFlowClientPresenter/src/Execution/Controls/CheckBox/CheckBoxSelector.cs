/*
 * Lets an IControlMapper visitor pick its check box result by calling mapper.CheckBox with the
 * wrapped presenter.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox
{
    public class CheckBoxSelector : IControlSelector
    {
        private readonly ICheckBoxPresenter _presenter;

        public CheckBoxSelector(ICheckBoxPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) => mapper.CheckBox(_presenter);
    }
}
