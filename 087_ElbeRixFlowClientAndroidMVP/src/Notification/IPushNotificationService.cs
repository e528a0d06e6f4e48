/*
 * Push notification service that receives its token service through Inject.
 */
using ElbeRix.Flow.Client.Presenter.Notification;

namespace ElbeRix.Flow.Client.Android.MVP.Notification
{
    public interface IPushNotificationService
    {
        void Inject(IPushTokenService tokenService);
    }
}
