/*
 * Adapts a two-argument call onto a single-argument action by packing both values into a named
 * tuple, so (1, "a") becomes one argument.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

internal sealed class TwoArgumentPresenterAction<T1, T2>(
    IPresenterAction<(T1 Argument1, T2 Argument2)> action
) : IPresenterAction<T1, T2> {
    public Task ExecuteAsync(T1 argument1, T2 argument2) {
        return action.ExecuteAsync((argument1, argument2));
    }

    public void Start(T1 argument1, T2 argument2) {
        action.Start((argument1, argument2));
    }
}
