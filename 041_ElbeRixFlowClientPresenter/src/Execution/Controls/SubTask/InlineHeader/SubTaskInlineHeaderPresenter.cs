/*
 * Fills a header view in one call with the title, icon, theme colour and pills, in that order.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader
{
    public class SubTaskInlineHeaderPresenter : ControlPresenter<ISubTaskInlineHeaderView>, ISubTaskInlineHeaderPresenter
    {
        private readonly ISubTaskInlineHeaderQuerist _querist;

        public SubTaskInlineHeaderPresenter(ISubTaskInlineHeaderQuerist querist)
        {
            _querist = querist;
        }

        public override void Initialize(ISubTaskInlineHeaderView view)
        {
            view.Initialize(_querist.Title(),
                _querist.Icon(),
                _querist.ThemeColorCode(),
                _querist.Pills());
        }
    }
}
