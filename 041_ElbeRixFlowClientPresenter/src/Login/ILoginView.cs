/*
 * Methods a login page provides so its presenter can fill it, show busyness, update the user name
 * and move to the credentials, home or unconnected page.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Scanner;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public interface ILoginView
    {
        /// <summary>
        /// Receives the remembered user name, three flags for which login methods to offer, the
        /// server name and address as plain text, and the external scanner.
        /// </summary>
        void Initialize(string memorizedUserName, bool canUseOpenIdConnect, bool canUseNormalLogin,
            bool canUseAzure, string serverName, string serverAddress, IExternalScanner externalScanner);
        /// <summary>
        /// type is a LoginType, where OpenIdLogin equals OpenId and Credentials equals Regular;
        /// bearer is optional.
        /// </summary>
        void TransitionToCredentialsView(FlowServerAddress serverAddress, string userId, LoginType type,
            string bearer = "");
        void TransitionToHomeView();
        void TransitionToUnconnectedView();

        void StartOpenIdLogin();
        void UpdateBusyness(bool busy);
        void UpdateUserName(string userName);
    }
}
