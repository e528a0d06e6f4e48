using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class UICommand<TArg, TArg2> : Command<TArg, TArg2>, IUICommand<TArg, TArg2>
    {
        public UICommand(Func<TArg, TArg2, Task> taskFunc) : base(taskFunc)
        {
        }

        public IStartableCommand<TArg, TArg2> InLoadMask(ILoadMask loadMask)
        {
            return new CommandStarter<TArg, TArg2>(new Command<TArg, TArg2>((arg, arg2) => Run(arg, arg2, loadMask)));
        }

        /// <summary>
        /// The mask is hidden when Run completes, whether or not it throws.
        /// </summary>
        private async Task Run(TArg arg, TArg2 arg2, ILoadMask loadMask)
        {
            loadMask.Show();
            try
            {
                await Run(arg, arg2);
            }
            finally
            {
                loadMask.Hide();
            }
        }

        public IUICommand<TArg, TArg2> Append(Action<TArg, TArg2> action)
        {
            // The appended action runs only after the command succeeds; a fault is passed on to the caller.
            return new UICommand<TArg, TArg2>(async (arg, arg2) =>
            {
                await Run(arg, arg2);
                action(arg, arg2);
            });
        }

        public IUICommand<TArg, TArg2> Prepend(Action<TArg, TArg2> action)
        {
            // Runs the action first; an exception there prevents the command from running.
            return new UICommand<TArg, TArg2>((arg, arg2) =>
            {
                action(arg, arg2);
                return Run(arg, arg2);
            });
        }
    }
}
