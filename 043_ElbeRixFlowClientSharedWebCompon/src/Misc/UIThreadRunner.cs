/*
 * Runs the action at once on the calling thread. A null action is ignored.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class UIThreadRunner : IUIThreadRunner
    {
        public void Run(Action action)
        {
            action?.Invoke();
        }
    }
}
