/*
 * Push notification service that is handed its IPushTokenService through an Inject call.
 */
using ElbeRix.Flow.Client.Presenter.Notification;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Notifications
{
    public interface IPushNotificationService
    {
        void Inject(IPushTokenService tokenService);
    }
}
