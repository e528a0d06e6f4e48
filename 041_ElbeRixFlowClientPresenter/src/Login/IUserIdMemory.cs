/*
 * Stores one user id, hands it back as an IMaybe and can forget it.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public interface IUserIdMemory
    {
        void Put(string userId);
        IMaybe<string> Get();
        void Clear();
    }
}
