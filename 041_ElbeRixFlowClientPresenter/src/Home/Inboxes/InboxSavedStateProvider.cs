/*
 * Returns the InboxViewState captured at construction; Get hands back that same instance on every
 * call.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes
{
    internal class InboxSavedStateProvider : IInboxSavedStateProvider
    {
        private readonly InboxViewState _state;

        public InboxSavedStateProvider(InboxViewState state)
        {
            _state = state;
        }

        public InboxViewState Get()
        {
            return _state;
        }
    }
}
