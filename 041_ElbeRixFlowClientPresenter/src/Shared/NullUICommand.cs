/*
 * A UI command that does nothing: Run completes immediately, and InLoadMask returns a no-op
 * starter, so the given mask is never shown or hidden.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class NullUICommand : IUICommand
    {
        public static NullUICommand Instance { get; } = new NullUICommand();

        public IStartableCommand InLoadMask(ILoadMask loadMask)
        {
            return new NullStartableCommand();
        }

        public Task Run()
        {
            return Task.FromResult(0);
        }
    }
}
