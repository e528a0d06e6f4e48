/*
 * Read-only queries about the server and its login options that a login presenter can consult.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public interface ILoginViewQuerist
    {
        /// <summary>
        /// These three flags line up with ILoginView.Initialize's canUseNormalLogin,
        /// canUseOpenIdConnect and canUseAzure.
        /// </summary>
        bool SupportsNormalLogin();
        bool SupportsOpenIdConnectLogin();
        bool SupportsAzureLogin();
        IMaybe<OidcConfiguration> GetOidcConfig();
        IMaybe<RequiredCredentialCollection> RequiredCredentialsFor(string userId);
        IMaybe<OidcLoginResult> GetOidcLoginResult();
        string ServerName();
        /// <summary>
        /// Returns a FlowServerAddress, while ILoginView.Initialize takes the address as a string.
        /// </summary>
        FlowServerAddress ServerAddress();
    }
}
