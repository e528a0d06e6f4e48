/*
 * Mutates an errand list by index; starting, and creating by Guid, return a Response for error
 * handling.
 */
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;

public interface ISubTaskErrandListMutator
{
    Task<Response> Start(int index);
    Task ConfirmStarted(int index);
    Task<Response> CreateNew(Guid id);
    Task Remove(int index);
}
