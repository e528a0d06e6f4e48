using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class UICommand<TArg> : Command<TArg>, IUICommand<TArg>
    {
        public UICommand(Func<TArg, Task> taskFunc) : base(taskFunc)
        {
        }

        public IStartableCommand<TArg> InLoadMask(ILoadMask loadMask)
        {
            return new CommandStarter<TArg>(new Command<TArg>(arg => Run(arg, loadMask)));
        }

        /// <summary>
        /// The mask is hidden even if Run throws.
        /// </summary>
        private async Task Run(TArg arg, ILoadMask loadMask)
        {
            loadMask.Show();
            try
            {
                await Run(arg);
            }
            finally
            {
                loadMask.Hide();
            }
        }

        public IUICommand<TArg> Append(Action<TArg> action)
        {
            // The action runs after the command completes; if the command faults or is cancelled,
            // the action does not run and the exception propagates.
            return new UICommand<TArg>(async x =>
            {
                await Run(x);
                action(x);
            });
        }

        public IUICommand<TArg> Prepend(Action<TArg> action)
        {
            // The action runs synchronously before the command; if it throws, the command does not
            // run.
            return new UICommand<TArg>(x =>
            {
                action(x);
                return Run(x);
            });
        }
    }
}
