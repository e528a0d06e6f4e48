/*
 * Login screen callbacks: user id edits, login with a user id, OpenID login, Azure login, and
 * disconnect.
 */
using System;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Login
{
    public interface ILoginListener
    {
        void OnUserIdChanged(string userId);
        void OnLogin(String userId);
        void OnLoginByOpenId();
        void OnLoginByAzure();
        void OnDisconnect();
    }
}
