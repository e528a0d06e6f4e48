/*
 * Returns this header presenter to the control mapper, so the view layer can pick its inline
 * header control.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader
{
    public class SubTaskInlineHeaderSelector : IControlSelector
    {
        private readonly ISubTaskInlineHeaderPresenter _presenter;

        public SubTaskInlineHeaderSelector(ISubTaskInlineHeaderPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper)
        {
            return mapper.SubTaskInlineHeader(_presenter);
        }
    }
}
