/*
 * Supplies a configured server URL and user name, each as an IMaybe.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IAppConfigurationService
    {
        IMaybe<string> GetServerUrl();
        IMaybe<string> GetUserName();
    }
}
