/*
 * View side of deep-link start-up; it is told which link type Register produced.
 */
namespace ElbeRix.Flow.Client.Presenter.DeepLink
{
    public interface IDeepLinkView
    {
        void TransitionToRegularActivity(DeepLinkType type);
    }
}
