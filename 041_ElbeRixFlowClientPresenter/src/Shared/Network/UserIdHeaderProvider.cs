/*
 * Supplies the user-id header value through a delegate.
 */
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{

    public class UserIdHeaderProvider : IUserIdHeaderProvider
    {
        public UserIdHeaderProvider(Func<IMaybe<string>> userIdFunc)
        {
            UserIdFunc = userIdFunc;
        }

        public Func<IMaybe<string>> UserIdFunc { get; }

        /// <summary>
        /// Runs the delegate on every call. It gives None when there is no user id.
        /// </summary>
        public IMaybe<string> GetUserIdHeader() => UserIdFunc();
    }

}
