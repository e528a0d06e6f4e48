/*
 * Subtask list item presenter, with commands to open the subtask and to refresh the subtasks.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item;

public interface ISubTaskListItemPresenter : IControlPresenter<ISubTaskListItemView>
{
    IStartableCommand OnOpen { get; }
    IStartableCommand OnRefreshSubtasks { get; }
}
