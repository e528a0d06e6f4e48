/*
 * Requests credentials of a given authentication type and takes an asynchronous continuation that
 * receives an authentication type and an optional string.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public interface IRequestCredentialService
    {
        void RequestCredentials(HttpAuthenticationType authenticationType,
            Func<HttpAuthenticationType, IMaybe<string>, Task> continuation);
    }
}
