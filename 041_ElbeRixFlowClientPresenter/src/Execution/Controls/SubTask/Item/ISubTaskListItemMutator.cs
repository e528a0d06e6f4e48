/*
 * Starts a single subtask list item, returning a Response.
 */
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item;

public interface ISubTaskListItemMutator
{
    Task<Response> Start();
}
