/*
 * Outcome a receiver reports; only Handled makes DeepLinkService drop the pending event.
 */
namespace ElbeRix.Flow.Client.Presenter.DeepLink
{
    public enum DeepLinkReceiverResult
    {
        Handled,
        NotHandled
    }
}
