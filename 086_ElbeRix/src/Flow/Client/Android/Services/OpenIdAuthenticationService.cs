using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using ElbeRix.Flow.Client.Android.Helpers.OpenIdConnect;
using ElbeRix.Flow.Client.MvvmCross;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Platform;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using IdentityModel.OidcClient.Results;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AuthenticationFlow = ElbeRix.Flow.Communication.DC.Administration.AuthenticationFlow;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class OpenIdAuthenticationService : IOpenIdAuthenticationService
    {
        /// <summary>
        /// Sent as the front-channel parameter in the old Azure mode instead of the configured
        /// extra parameters.
        /// </summary>
        readonly Dictionary<string, string> _azureResource = new Dictionary<string, string> {{"resource", "https://graph.microsoft.com"}};
        
        private OidcClient _oidcClient;
        private Activity _activity;

        public async Task<SharedOpenIdAuthenticationInfo> Authenticate(
            SharedUltimateOpenIdConfiguration configuration,
            bool useOldAzureAuthenticationMode)
        {
            // The browser and the finally block both need this activity, so the call waits until
            // one exists.
            await EventuallyResolveTopActivity();

            _oidcClient = new OidcClient(GetOidcClientOptions(configuration, false));

            // In the old Azure mode the request sends the fixed resource parameter; otherwise it
            // sends the configured JSON, which gives no parameters if it is empty or invalid.
            var request = new LoginRequest
            {
                FrontChannelExtraParameters = useOldAzureAuthenticationMode ? _azureResource : ParseExtraParams(configuration?.ExtraQueryParams)
            };

            try
            {
                LoginResult result = await _oidcClient.LoginAsync(request);

                return GetOpenIdAuthenticationInfo(result, configuration, useOldAzureAuthenticationMode);
            }
            finally
            {
                // Force Android activity to be back on top with new Intent
                var intent = new Intent(_activity, _activity.GetType());
                // ClearTop with NewTask brings the existing activity back above the browser tab;
                // because this runs in finally, it also happens when the login fails or throws.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.NewTask);
                _activity.StartActivity(intent);
            }
        }

        private async Task EventuallyResolveTopActivity()
        {
            _activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            
            // Polls every 100 ms with no limit, so the call does not return until some activity is
            // on top.
            while (_activity == null)
            {
                MvxTrace.Warning("Cannot Resolve current top activity, trying again");
                _activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                await Task.Delay(100);
            }
        }

        public async Task<SharedOpenIdAuthenticationInfo> RefreshToken(SharedUltimateOpenIdConfiguration configuration, string refreshToken)
        {
            await EventuallyResolveTopActivity();

            _oidcClient = new OidcClient(GetOidcClientOptions(configuration, false));

            // Refreshing does not open the browser, but the options still need the activity
            // resolved above.
            RefreshTokenResult result = await _oidcClient.RefreshTokenAsync(refreshToken);

            SharedOpenIdAuthenticationInfo info = GetOpenIdAuthenticationInfo(result, configuration);
            return info;
        }

        /// <summary>
        /// The logout flag is passed to the browser; each Do-Not flag in the configuration is
        /// inverted into the matching validation switch.
        /// </summary>
        private OidcClientOptions GetOidcClientOptions(SharedUltimateOpenIdConfiguration configuration, bool logout)
        {
            // LoadProfile false means claims come from the identity token only, and the userinfo
            // endpoint is not called.
            return new OidcClientOptions
            {
                Authority = configuration.AuthorityUrl,
                ClientId = configuration.ClientId,
                Scope = configuration.Scope,
                RedirectUri = "ncflow://openid",
                PostLogoutRedirectUri = "ncflow://openid",
                ResponseMode = OidcClientOptions.AuthorizeResponseMode.Redirect,
                Browser = new ChromeCustomTabsBrowser(_activity, logout),
                Flow = configuration.AuthenticationFlow,
                Policy = new Policy
                {
                    RequireAuthorizationCodeHash = !configuration.DoNotRequireAuthorizationCodeHash,
                    RequireAccessTokenHash = !configuration.DoNotRequireAccessTokenHash,
                    Discovery = new DiscoveryPolicy
                    {
                        ValidateEndpoints = !configuration.DoNotValidateDiscoveryEndpoints,
                        ValidateIssuerName = !configuration.DoNotValidateIssuerName
                    }
                },
                LoadProfile = false
            };
        }

        private static SharedOpenIdAuthenticationInfo GetOpenIdAuthenticationInfo(LoginResult result, SharedUltimateOpenIdConfiguration configuration, bool useOldAzureAuthenticationMode)
        {
            if (result.IsError)
            {
                // The exception carries the authority URL so the caller can tell which provider
                // failed.
                throw new OpenIdException(configuration.AuthorityUrl, result.Error);
            }

            // The user name comes from claims; see GetEmailFromClaims for the rules.
            string email = GetEmailFromClaims(result.User.Claims, configuration, useOldAzureAuthenticationMode);

            var authenticationInfo = new SharedOpenIdAuthenticationInfo
            {
                AccessToken = result.AccessToken,
                AccessTokenExpiration = result.AccessTokenExpiration,
                IdentityToken = result.IdentityToken,
                RefreshToken = result.RefreshToken,
                UserName = email
            };
            return authenticationInfo;
        }

        private static SharedOpenIdAuthenticationInfo GetOpenIdAuthenticationInfo(RefreshTokenResult result, SharedUltimateOpenIdConfiguration configuration)
        {
            if (result.IsError)
            {
                throw new OpenIdException("OpenID", "Failed to refresh OpenId token. Please log out and in again" + Environment.NewLine + result.Error);
            }
            // Returns null, not an exception, when the response has neither token, so callers must
            // check for null.
            if (result.AccessToken == null && result.IdentityToken == null)
            {
                return null;
            }

            var authenticationInfo = new SharedOpenIdAuthenticationInfo
            {
                AccessToken = result.AccessToken,
                AccessTokenExpiration = result.AccessTokenExpiration,
                IdentityToken = result.IdentityToken,
                RefreshToken = result.RefreshToken
            };
            return authenticationInfo;
        }

        public async Task Logout()
        {
            OidcClientOptions options = null;
            
            // OpenID logout needs server contact, an OpenID configuration and the
            // LoggedInWithOpenId preference; if any is missing, the Azure path below is tried.
            if (App.Instance.State.HasServerContact && App.Instance.State.ServerContact.HasOpenIdConfiguration)
            {
                var prefs = Mvx.Resolve<ISharedPreferencesService>();
                if (prefs.GetSharedBool("LoggedInWithOpenId", false))
                {
                    await EventuallyResolveTopActivity();
                    
                    SharedUltimateOpenIdConfiguration configuration = App.Instance.State.ServerContact.OpenIdConfiguration;
                    options = GetOidcClientOptions(configuration, true);
                }
            }

            // Builds an Azure configuration from the tenant and client id with a fixed scope and
            // the authorization code flow.
            if (options == null && App.Instance.State.HasServerContact &&
                !string.IsNullOrWhiteSpace(App.Instance.State.ServerContact.AzureTenant) &&
                !string.IsNullOrWhiteSpace(App.Instance.State.ServerContact.AzureClientId))
            {
                bool includeDomain = App.Instance.State.ServerContact.ServerInfo.AzureIncludeDomain;
                SharedUltimateOpenIdConfiguration conf =
                    new SharedUltimateOpenIdConfiguration($"https://login.microsoftonline.com/{App.Instance.State.ServerContact.AzureTenant}",
                        App.Instance.State.ServerContact.AzureClientId, "openid email profile id_token user.read", AuthenticationFlow.AuthorizationCode,
                        true, true, true, true, "email", true, !includeDomain, false, string.Empty, 600);

                options = GetOidcClientOptions(conf, true);
            }

            // logout on device with browser plus augment options for azure authentication mode and logout
            if (options != null)
            {
                // The identity token is sent as a hint so the provider can find the session to
                // end.
                string idToken = Mvx.Resolve<IOpenIdTokenService>().GetIdentityToken();

                // Hidden display mode runs the logout without showing the browser.
                var request = new LogoutRequest
                {
                    IdTokenHint = idToken,
                    BrowserDisplayMode = DisplayMode.Hidden
                };

                // Any exception from creating the client or logging out is caught, so Logout does
                // not fail because of the provider.
                try
                {
                    var oidcClient = new OidcClient(options);
                    await oidcClient.LogoutAsync(request);
                }
                catch (Exception)
                {
                    // Swallow by design
                }
            }
        }
        
        private static string GetEmailFromClaims(IEnumerable<System.Security.Claims.Claim> userClaims, SharedUltimateOpenIdConfiguration configuration, bool useOldAzureAuthenticationMode)
        {
            // In the normal mode the claim named in the configuration is used, with an empty
            // string if it is missing.
            if (!useOldAzureAuthenticationMode)
            {
                return userClaims.FirstOrDefault(u => u.Type == configuration.UserNameClaimsKey)?.Value ?? string.Empty;
            }

            if (IsEmail(userClaims.FirstOrDefault(u => u.Type == "unique_name")?.Value))
            {
                return userClaims.First(u => u.Type == "unique_name").Value;
            }
            else if (IsEmail(userClaims.FirstOrDefault(u => u.Type == "upn")?.Value))
            {
                return userClaims.First(u => u.Type == "upn").Value;
            }
            else if (IsEmail(userClaims.FirstOrDefault(u => u.Type == "email")?.Value))
            {
                return userClaims.First(u => u.Type == "email").Value;
            }
            return string.Empty;
        }

        private static bool IsEmail(string emailAddress)
        {
            try
            {
                // The MailAddress constructor throws on null, empty or badly formed input, which
                // gives false.
                var addr = new MailAddress(emailAddress);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private Dictionary<string, string> ParseExtraParams(string extraParams)
        {
            try
            {
                // For example, {"prompt":"login"} gives prompt=login; text that is not a braced
                // JSON object, or whose values cannot become strings, gives an empty dictionary.
                return IsValidExtraQueryParams(extraParams)
                            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(extraParams)
                            : new Dictionary<string, string>();
            }
            catch
            {
                return new Dictionary<string, string>();
            }
        }

        private static bool IsValidExtraQueryParams(string param)
        {
            try
            {
                if (string.IsNullOrEmpty(param) || !param.StartsWith("{") || !param.EndsWith("}"))
                {
                    return false;
                }
                JToken.Parse(param);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
