/*
 * Inline errand presenter of a subtask, with commands to open the errand and to remove it.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineErrand;

public interface ISubTaskInlineErrandPresenter : IControlPresenter<ISubTaskInlineErrandView>
{
    IStartableCommand OnOpen { get; }
    IStartableCommand OnRemove { get; }
}
