/*
 * Starts the session state service and reports the outcome of starting as a boolean.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.SessionService
{
    public interface ISessionStateService
    {
        bool StartService();
    }
}
