/*
 * No-op UI command: Run completes at once, and InLoadMask ignores the mask and returns a no-op
 * startable command.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared;

public class NullUICommand<T1, T2> : IUICommand<T1, T2> {
    public IStartableCommand<T1,T2> InLoadMask(ILoadMask loadMask) {
        return new NullStartableCommand<T1,T2>();
    }

    public Task Run(T1 arg1, T2 arg2) {
        return Task.CompletedTask;
    }
}
