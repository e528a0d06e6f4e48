/*
 * Generic no-op startable command: Run completes immediately for any argument, Start does nothing,
 * and WithCompletionAction returns an ActionStartableCommand around the action.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class NullStartableCommand<T> : IStartableCommand<T>
    {
        public Task Run(T arg)
        {
            return Task.FromResult(0);
        }

        public void Start(T arg)
        {
        }

        public IStartableCommand<T> WithCompletionAction(Action<T> action)
        {
            return new ActionStartableCommand<T>(action);
        }
    }
}
