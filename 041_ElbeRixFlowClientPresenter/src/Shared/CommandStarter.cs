/*
 * Adapts ICommand instances with zero, one or two arguments to the startable-command interfaces.
 * Start launches the command and ignores its task, while Run returns that task for awaiting.
 * WithCompletionAction builds a new starter around a new Command whose delegate awaits the wrapped
 * command and then calls the follow-up action, so chains can be built by calling it repeatedly.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.Logging;


namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class CommandStarter
        : IStartableCommand
    {
        public CommandStarter(ICommand command)
        {
            Command = command;
        }

        public ICommand Command { get; }

        /// <summary>
        /// Returns as soon as the command hands back its task; that task is not observed, so its
        /// outcome, including any exception it holds, does not reach the caller.
        /// </summary>
        public void Start()
        {
            Command.Run();
        }

        public Task Run()
        {
            return Command.Run();
        }

        public IStartableCommand WithCompletionAction(Action action)
        {
            return new CommandStarter(
                new Command(
                    () => RunWithCompletion(action)
                )
            );
        }

        /// <summary>
        /// The follow-up runs only after the awaited task completes successfully; if the task
        /// faults or is cancelled, the await rethrows and the action is skipped. Because the
        /// wrapper is a Command, each chained run is logged once for the wrapper before the inner
        /// command runs.
        /// </summary>
        private async Task RunWithCompletion(Action action)
        {
            await Command.Run();
            action.Invoke();
        }
    }

    public class CommandStarter<TArg>
        : IStartableCommand<TArg>
    {
        public CommandStarter(ICommand<TArg> command)
        {
            Command = command;
        }

        public ICommand<TArg> Command { get; }

        public void Start(TArg arg)
        {
            Command.Run(arg);
        }

        public Task Run(TArg arg)
        {
            return Command.Run(arg);
        }

        public IStartableCommand<TArg> WithCompletionAction(Action<TArg> action)
        {
            return new CommandStarter<TArg>(
                new Command<TArg>(
                    arg => RunWithCompletion(arg, action)
                )
            );
        }

        private async Task RunWithCompletion(TArg arg, Action<TArg> action)
        {
            await Command.Run(arg);
            action.Invoke(arg);
        }
    }

    public class CommandStarter<TArg1, TArg2>
        : IStartableCommand<TArg1, TArg2>
    {
        public CommandStarter(ICommand<TArg1, TArg2> command)
        {
            Command = command;
        }

        public ICommand<TArg1, TArg2> Command { get; }

        public void Start(TArg1 arg1, TArg2 arg2)
        {
            Command.Run(arg1, arg2);
        }

        public Task Run(TArg1 arg1, TArg2 arg2)
        {
            return Command.Run(arg1, arg2);
        }

        public IStartableCommand<TArg1, TArg2> WithCompletionAction(Action<TArg1, TArg2> action)
        {
            return new CommandStarter<TArg1, TArg2>(
                new Command<TArg1, TArg2>(
                    (arg1, arg2) => RunWithCompletion(arg1, arg2, action)
                )
            );
        }

        private async Task RunWithCompletion(TArg1 arg1, TArg2 arg2, Action<TArg1, TArg2> action)
        {
            await Command.Run(arg1, arg2);
            action.Invoke(arg1, arg2);
        }
    }
}
