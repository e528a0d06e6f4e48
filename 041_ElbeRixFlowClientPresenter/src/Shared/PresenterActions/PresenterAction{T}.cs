/*
 * Binds the argument into a closure and hands it to the runner, either awaited through RunAsync or
 * started without waiting.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

internal sealed class PresenterAction<T>(Func<T, Task> execute, PresenterActionRunner runner) : IPresenterAction<T> {
    public Task ExecuteAsync(T argument) {
        return runner.RunAsync(() => execute(argument));
    }

    public void Start(T argument) {
        runner.Start(() => execute(argument));
    }
}
