/*
 * Callback awaited when a preloaded resource expires.
 */
namespace ElbeRix.Flow.Client.Presenter;

public interface IPreloadExpirationCheckListener
{
    Task OnResourceExpired();
}
