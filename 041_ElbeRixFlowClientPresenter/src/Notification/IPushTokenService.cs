/*
 * Keeps a push token through SaveToken and tries an asynchronous device token update.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public interface IPushTokenService
    {
        void SaveToken(string token);
        Task TryUpdateDeviceToken();
    }
}
