/*
 * Subtask list mutator: starts a task on its own or one of its errands, confirms starts, creates
 * errands by Guid and removes them.
 */
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask;

public interface ISubTaskListMutator
{
    Task<Response> Start(int taskIndex);
    Task<Response> Start(int taskIndex, int errandIndex);
    Task ConfirmStarted(int taskIndex, int errandIndex);
    Task<Response> CreateNew(int taskIndex, Guid id);
    Task Remove(int taskIndex, int index);
}
