/*
 * Login screen callbacks for user id edits, each way of logging in, and disconnecting.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Login
{
    public interface ILoginListener
    {
        void OnUserIdChanged(string userId);

        void OnLogin(string userId);
        void OnLoginByOpenId();
        void OnLoginByAzure();

        void OnDisconnect();
    }
}
