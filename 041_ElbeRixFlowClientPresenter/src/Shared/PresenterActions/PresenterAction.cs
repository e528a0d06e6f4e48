/*
 * Parameterless presenter action that hands its delegate to the runner, either awaited through
 * RunAsync or started without waiting.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

internal sealed class PresenterAction(Func<Task> execute, PresenterActionRunner runner) : IPresenterAction {
    public Task ExecuteAsync() {
        return runner.RunAsync(execute);
    }

    public void Start() {
        runner.Start(execute);
    }
}
