using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class UICommand : Command, IUICommand
    {
        public UICommand(Func<Task> taskFunc) : base(taskFunc)
        {
        }

        public IStartableCommand InLoadMask(ILoadMask loadMask)
        {
            return new CommandStarter(new Command(() => Run(loadMask)));
        }

        /// <summary>
        /// If Run throws, Hide is still called and the mask is removed.
        /// </summary>
        private async Task Run(ILoadMask loadMask)
        {
            loadMask.Show();
            try
            {
                await Run();
            }
            finally
            {
                loadMask.Hide();
            }
        }
    }
}
