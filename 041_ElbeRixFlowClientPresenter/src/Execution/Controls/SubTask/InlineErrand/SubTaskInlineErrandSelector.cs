/*
 * Returns this errand presenter to the control mapper, so the view layer can pick its inline
 * errand control.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineErrand
{
    public class SubTaskInlineErrandSelector : IControlSelector
    {
        private readonly ISubTaskInlineErrandPresenter _presenter;

        public SubTaskInlineErrandSelector(ISubTaskInlineErrandPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper)
        {
            return mapper.SubTaskInlineErrand(_presenter);
        }
    }
}
