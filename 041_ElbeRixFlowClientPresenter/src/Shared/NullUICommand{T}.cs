/*
 * One-argument no-op UI command; Run ignores its argument and completes immediately, and
 * InLoadMask never touches the mask.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class NullUICommand<T> : IUICommand<T>
    {
        public IStartableCommand<T> InLoadMask(ILoadMask loadMask)
        {
            return new NullStartableCommand<T>();
        }

        public Task Run(T arg)
        {
            return Task.FromResult(0);
        }
    }
}
