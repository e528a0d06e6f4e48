/*
 * Callback contract through which DeepLinkService.Receive offers one pending event and learns
 * whether to drop it.
 */
namespace ElbeRix.Flow.Client.Presenter.DeepLink
{
    public interface IDeepLinkReceiver
    {
        DeepLinkReceiverResult Receive(DeepLinkEvent deepLinkEvent);
    }
}
