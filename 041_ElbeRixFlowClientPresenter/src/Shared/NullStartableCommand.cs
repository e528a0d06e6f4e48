/*
 * A startable command that does nothing: Run completes at once and Start returns without work,
 * while WithCompletionAction hands back a new ActionStartableCommand for the action.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class NullStartableCommand : IStartableCommand
    {
        public static NullStartableCommand Instance { get; } = new NullStartableCommand();

        public Task Run()
        {
            return Task.FromResult(0);
        }

        public void Start()
        {
        }

        public IStartableCommand WithCompletionAction(Action action)
        {
            return new ActionStartableCommand(action);
        }
    }
}
