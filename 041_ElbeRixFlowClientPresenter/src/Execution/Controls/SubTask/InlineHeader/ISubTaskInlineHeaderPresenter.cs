/*
 * Inline subtask header presenter contract; declares no members of its own.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader;

public interface ISubTaskInlineHeaderPresenter : IControlPresenter<ISubTaskInlineHeaderView>
{

}
