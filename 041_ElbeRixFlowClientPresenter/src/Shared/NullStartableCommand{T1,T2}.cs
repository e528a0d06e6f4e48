/*
 * No-op startable command: Run completes at once and Start does nothing.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared;

public class NullStartableCommand<T1, T2> : IStartableCommand<T1, T2> {
    public Task Run(T1 arg1, T2 arg2) {
        return Task.CompletedTask; 
    }

    public void Start(T1 arg1, T2 arg2) { }
    
    /// <summary>
    /// Returns a new command built around the action instead of this one.
    /// </summary>
    public IStartableCommand<T1,T2> WithCompletionAction(Action<T1, T2> action) {
        return new ActionStartableCommand<T1,T2>(action);
    }
}
