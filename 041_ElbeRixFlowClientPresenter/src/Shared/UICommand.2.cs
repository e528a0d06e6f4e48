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
        /// An exception from Run leaves the mask shown because Hide is not reached.
        /// </summary>
        private async Task Run(TArg arg, ILoadMask loadMask)
        {
            loadMask.Show();
            await Run(arg);
            loadMask.Hide();
        }

        public IUICommand<TArg> Append(Action<TArg> action)
        {
            // ContinueWith runs the action even if Run faulted or was cancelled, and the fault is
            // not propagated.
            return new UICommand<TArg>(x => Run(x).ContinueWith(_ => action(x)));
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
