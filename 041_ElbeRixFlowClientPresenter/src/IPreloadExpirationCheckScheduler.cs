/*
 * Asynchronously adds or removes expiry listeners and schedules the next expiration check.
 */
namespace ElbeRix.Flow.Client.Presenter;

public interface IPreloadExpirationCheckScheduler
{
    Task AddListener(IPreloadExpirationCheckListener listener);
    Task RemoveListener(IPreloadExpirationCheckListener listener);
    Task ScheduleNextCheck();
}
