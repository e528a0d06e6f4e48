/*
 * Connects a flow connector to an M3 REST API and supplies the authorization its requests need. A
 * static Unity container wires intercepted REST clients, a shared JSON serializer and an API
 * source for every instance. CreateApiSource parses the configuration dictionary, and it is the
 * only place in this class that sets restConnectorConfiguration, so TestCredentials depends on it
 * having run first. TestCredentials probes the server with a one-record program listing or a token
 * request. The static ApplyRuntimeAuth and ApplyDesignTimeAuth helpers attach basic or bearer
 * authorization to outgoing requests, caching password-grant tokens in static dictionaries until
 * they expire.
 */
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;
using Newtonsoft.Json.Linq;
using ElbeRix.Framework.Json;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.M3.Configuration;
using ElbeRix.Flow.Connector.Rest.Request;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime;
using NSwag;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.Rest.M3
{
    public class M3RestConnector : ApiConnectorBase<M3RestConnectorConfiguration>
    {
        /// <summary>
        /// Static, so every connector instance in the process shares it; the static constructor
        /// builds it once before first use.
        /// </summary>
        private static readonly IUnityContainer container;

        static M3RestConnector()
        {
            container = new UnityContainer();
            // The Interception extension has to be added before the registrations below, which use
            // InterceptionBehavior and Interceptor.
            container.AddNewExtension<Interception>();
            // Transient lifetime gives each Resolve a new RestApi, wrapped by an interface
            // interceptor so policy-injection handlers run around calls made through IRestApi.
            container.RegisterType<IRestApi, RestApi>(
                new TransientLifetimeManager(),
                new InterceptionBehavior<PolicyInjectionBehavior>(),
                new Interceptor<InterfaceInterceptor>());
            // ContainerControlledLifetimeManager makes this one serializer instance the answer to
            // every ISerializer resolve from the container.
            container.RegisterInstance(
                typeof(ElbeRix.Framework.Serialization.ISerializer),
                new JsonDotNetSerializer(),
                new ContainerControlledLifetimeManager());
            // Registered as a container-wide singleton; CreateApiSource builds its own
            // M3RestApiSource directly rather than resolving this registration.
            container.RegisterType<IApiSource, M3RestApiSource>(new ContainerControlledLifetimeManager());
        }

        private RestConnectorConfiguration restConnectorConfiguration;
        /// <summary>
        /// Created on the first CreateApiSource call and returned unchanged by every later call.
        /// </summary>
        private M3RestApiSource apiSource;

        public override bool SupportsOutputConfiguration { get { return true; } }

        public override bool SupportsIterators { get { return true; } }

        public override MethodSelectionUserInterfaceSettings MethodSelectionUISettings
        {
            get
            {
                // Builds a fresh settings object on every get, so changes made by a caller do not
                // carry over to the next read.
                return new MethodSelectionUserInterfaceSettings()
                {
                    ShowFilterOnLoadedPanel = true,
                    ShowFilterPanel = false,
                    AsyncExpanding = true,
                    LoadNodesOnDemand = true
                };
            }
        }

        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            ConnectorConfiguration = ElbeRix.Flow.Connector.ConnectorConfiguration.FromDictionary<M3RestConnectorConfiguration>(configuration);
            restConnectorConfiguration = RestConnectorConfiguration.ReadGlobalConfiguration(configuration);

            return apiSource ?? (apiSource = new M3RestApiSource(container, ConnectorConfiguration, restConnectorConfiguration, InstanceName));
        }

        /// <summary>
        /// Basic authentication is checked before OAuth, so it wins when both are enabled. Any
        /// other setup, including the integrated and authorization_code grants, returns true
        /// without contacting the server.
        /// </summary>
        public override bool TestCredentials(string user, string password)
        {
            // Basic
            if (ConnectorConfiguration.Auth.AuthSettings.BasicSettings.Enabled)
            {
                RestRequest request =
                    new RestRequest()
                    {
                        Url = GetUrl(),
                        OperationSecurityConfigurations = new List<OperationSecurityConfiguration>()
                        {
                            new OperationSecurityConfiguration()
                            {
                                OperationSecurityDefinition = new BasicAuthorizationDefinition()
                            }
                        }
                    };
                IEnumerable<ITaskAuthorization> taskAuthorizations =
                    new List<ITaskAuthorization>()
                    {
                    new BasicAuthorization()
                    {
                        Password = password,
                        Username = user
                    }
                    };

                // Each DependencyOverride replaces the constructor dependency of that type for
                // this single Resolve call only.
                IRestApi api = container.Resolve<IRestApi>(
                    new DependencyOverride<RestConnectorConfiguration>(restConnectorConfiguration),
                    new DependencyOverride<IEnumerable<ITaskAuthorization>>(taskAuthorizations));

                HttpResponseMessage httpResponse = api.Get(request);

                // Any non-2xx status counts as failed credentials; an exception thrown by Get is
                // not caught here and propagates to the caller.
                return httpResponse.IsSuccessStatusCode;
            }
            // Password grant
            else if (ConnectorConfiguration.Auth.AuthSettings.OAuthSettings.Enabled &&
                     ConnectorConfiguration.Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.GrantType == "password")
            {
                // This request is never sent; it only receives the Authorization header that
                // ApplyRuntimeAuth sets after fetching the token.
                RestRequest request =
                    new RestRequest()
                    {
                        Url = GetUrl(),
                        OperationSecurityConfigurations = new List<OperationSecurityConfiguration>()
                    };

                // An empty authorization list is injected because the bearer token is fetched
                // directly rather than through task authorizations.
                IRestApi api = container.Resolve<IRestApi>(
                    new DependencyOverride<RestConnectorConfiguration>(restConnectorConfiguration),
                    new DependencyOverride<IEnumerable<ITaskAuthorization>>(new List<ITaskAuthorization>()));

                try
                {
                    // Blocks on the async call, and forceNewToken makes it always request a fresh
                    // token, replacing any cached entry for this connector, user and password. Any
                    // exception, such as a non-2xx token response, unparsable JSON or a missing
                    // field, turns into false.
                    Task.Run(async () => await ApplyRuntimeAuth(request, ConnectorConfiguration, api, InstanceName, new EmptyTrinketSpace(), user, password, true)).GetAwaiter().GetResult();

                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        private string GetUrl()
        {
            // For example, AdditionalPath "/erp/" with ApiVersionType V2 gives
            // "erp/m3api-rest/v2/execute/MRS001MI/LstPrograms;metadata=false;maxrecs=1;returncols=".
            // A null or empty AdditionalPath makes the result start with "/m3api-rest".
            string additionalPath = ConnectorConfiguration.AdditionalPath?.Trim('/') ?? string.Empty;
            string apiversionPath = ConnectorConfiguration.ApiVersionType == M3RestApiLevel.V2 ? "/v2" : string.Empty;

            return $"{additionalPath}/m3api-rest{apiversionPath}/execute/MRS001MI/LstPrograms;metadata=false;maxrecs=1;returncols=";
        }

        /// <summary>
        /// Expiration holds local time, matching the DateTime.Now checks it is compared with.
        /// </summary>
        private class TokenInfo
        {
            public string Token { get; set; }
            public DateTime Expiration { get; set; }
        }

        /// <summary>
        /// Shared by every connector instance in the process; it is read and written under a lock
        /// on the dictionary.
        /// </summary>
        private static readonly Dictionary<string, TokenInfo> RuntimeTokens = new Dictionary<string, TokenInfo>();
        /// <summary>
        /// OAuth takes precedence over basic authentication. A grant type other than password,
        /// integrated or authorization_code adds nothing to the request.
        /// </summary>
        internal static async Task ApplyRuntimeAuth(RestRequest restRequest, M3RestConnectorConfiguration m3RestConfig, IRestApi api, string connectorName, ITrinketSpace trinketSpace, string overrideUsername, string overridePassword, bool forceNewToken = false)
        {
            if (m3RestConfig.Auth.AuthSettings.OAuthSettings.Enabled)
            {
                if (m3RestConfig.Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.GrantType == "password")
                {
                    // The cache key joins connector name, user and password directly; for example
                    // "Conn", "ann" and "pw" give "Connannpw".
                    string tokenIdentifier = connectorName + overrideUsername + overridePassword;
                    if (forceNewToken)
                    {
                        RestRequest tokenRequest = new RestRequest();
                        tokenRequest.Url = m3RestConfig.Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.TokenEndpoint;
                        tokenRequest.ContentType = "application/x-www-form-urlencoded";
                        tokenRequest.OperationSecurityConfigurations = new List<OperationSecurityConfiguration>();

                        // The form body is built from the run-time settings with the override
                        // credentials. EnsureSuccessStatusCode throws on a non-2xx response before
                        // the header or the cache is touched.
                        HttpResponseMessage tokenResponse = api.Post(tokenRequest, m3RestConfig.Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.ToDictionaryForPasswordGrant(overrideUsername, overridePassword));
                        tokenResponse.EnsureSuccessStatusCode();
                        JObject tokenJson = JObject.Parse(await tokenResponse.Content.ReadAsStringAsync());
                        // Removing existing Authorization headers first keeps a stale bearer token
                        // from being sent alongside the new one.
                        restRequest.Headers.RemoveAll(h => h.Item1 == "Authorization");
                        restRequest.Headers.Add(new Tuple<string, string>("Authorization", $"Bearer {tokenJson["access_token"].Value<string>()}"));
                        lock (RuntimeTokens)
                        {
                            if (RuntimeTokens.ContainsKey(tokenIdentifier))
                            {
                                RuntimeTokens.Remove(tokenIdentifier);
                            }
                            // Expiry is the current time plus expires_in seconds; for example
                            // expires_in 3600 at 10:00 gives 11:00. Removing before adding inside
                            // the lock keeps Add from throwing on a duplicate key.
                            RuntimeTokens.Add(tokenIdentifier, new TokenInfo() { Token = tokenJson["access_token"].Value<string>(), Expiration = DateTime.Now.AddSeconds(tokenJson["expires_in"].Value<int>()) });
                        }
                    }
                    else
                    {
                        // A missing or expired entry triggers a recursive call with forceNewToken
                        // set, which fetches the token, stores it under the same key and sets the
                        // header itself; otherwise the header is read from the cache.
                        TokenInfo cachedToken;
                        // The lock covers only the lookup; any fetch triggered by a miss runs
                        // outside it.
                        lock (RuntimeTokens)
                        {
                            RuntimeTokens.TryGetValue(tokenIdentifier, out cachedToken);
                        }
                        if (cachedToken == null ||
                            cachedToken.Expiration < DateTime.Now)
                        {
                            await ApplyRuntimeAuth(restRequest, m3RestConfig, api, connectorName, trinketSpace, overrideUsername, overridePassword, true);
                        }
                        else
                        {
                            restRequest.Headers.Add(new Tuple<string, string>("Authorization", $"Bearer {cachedToken.Token}"));
                        }
                    }
                }
                else if (m3RestConfig.Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.GrantType == "integrated")
                {
                    // Reads the "openIdLogin" record from the trinket space and prefers its
                    // AccessToken. It falls back to IdentityToken, read with a second Read call,
                    // when the access token is empty or whitespace.
                    string accessToken = (await trinketSpace.Read("openIdLogin")).AsRecord()["AccessToken"].ToNativeType().ToString();
                    if (string.IsNullOrWhiteSpace(accessToken))
                    {
                        accessToken = (await trinketSpace.Read("openIdLogin")).AsRecord()["IdentityToken"].ToNativeType().ToString();
                    }

                    restRequest.Headers.Add(new Tuple<string, string>("Authorization", $"Bearer {accessToken}"));
                }
                else if (m3RestConfig.Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.GrantType == "authorization_code")
                {
                    // No header is set in this case; the request carries an OAuth2 security
                    // definition instead, and the client handles it from there.
                    restRequest.OperationSecurityConfigurations.Add(new OperationSecurityConfiguration
                    {
                        OperationSecurityDefinition = new OAuth2AuthorizationDefinition()
                    });
                }
            }
            else if (m3RestConfig.Auth.AuthSettings.BasicSettings.Enabled)
            {
                // Reached only when OAuth is disabled. As in TestCredentials, the credentials
                // themselves come from whatever authorizations the IRestApi was resolved with.
                restRequest.OperationSecurityConfigurations.Add(new OperationSecurityConfiguration()
                {
                    OperationSecurityDefinition = new BasicAuthorizationDefinition()
                });
            }
        }

        /// <summary>
        /// Keyed by connector name alone, so all design-time calls for one connector share one
        /// token. This dictionary is accessed without a lock.
        /// </summary>
        private static readonly Dictionary<string, TokenInfo> DesignTimeTokens = new Dictionary<string, TokenInfo>();
        /// <summary>
        /// Synchronous counterpart of ApplyRuntimeAuth; it uses the design-time OAuth settings and
        /// takes no override credentials.
        /// </summary>
        internal static void ApplyDesignTimeAuth(RestRequest restRequest, M3RestConnectorConfiguration m3RestConfig, IRestApi api, string connectorName, bool forceNewToken = false)
        {
            if (m3RestConfig.Auth.AuthSettings.OAuthSettings.Enabled)
            {
                if (m3RestConfig.Auth.AuthSettings.OAuthSettings.DesignTimeOAuthSettings.GrantType == "password")
                {
                    if (forceNewToken)
                    {
                        RestRequest tokenRequest = new RestRequest();
                        tokenRequest.Url = m3RestConfig.Auth.AuthSettings.OAuthSettings.DesignTimeOAuthSettings.TokenEndpoint;
                        tokenRequest.ContentType = "application/x-www-form-urlencoded";
                        tokenRequest.OperationSecurityConfigurations = new List<OperationSecurityConfiguration>() { };

                        HttpResponseMessage tokenResponse = api.Post(tokenRequest, m3RestConfig.Auth.AuthSettings.OAuthSettings.DesignTimeOAuthSettings.ToDictionaryForPasswordGrant());
                        tokenResponse.EnsureSuccessStatusCode();
                        // Blocks on reading the response body so the method can stay synchronous.
                        JObject tokenJson = JObject.Parse(Task.Run(async () => await tokenResponse.Content.ReadAsStringAsync()).GetAwaiter().GetResult());
                        restRequest.Headers.RemoveAll(h => h.Item1 == "Authorization");
                        restRequest.Headers.Add(new Tuple<string, string>("Authorization", $"Bearer {tokenJson["access_token"].Value<string>()}"));
                        if (DesignTimeTokens.ContainsKey(connectorName))
                        {
                            DesignTimeTokens.Remove(connectorName);
                        }
                        DesignTimeTokens.Add(connectorName, new TokenInfo() { Token = tokenJson["access_token"].Value<string>(), Expiration = DateTime.Now.AddSeconds(tokenJson["expires_in"].Value<int>()) });
                    }
                    else
                    {
                        // As at run time, a missing or expired entry forces a fetch through the
                        // recursive call, which sets the header; otherwise the cached token is read.
                        if (!DesignTimeTokens.ContainsKey(connectorName) ||
                            DesignTimeTokens[connectorName].Expiration < DateTime.Now)
                        {
                            ApplyDesignTimeAuth(restRequest, m3RestConfig, api, connectorName, true);
                        }
                        else
                        {
                            restRequest.Headers.Add(new Tuple<string, string>("Authorization", $"Bearer {DesignTimeTokens[connectorName].Token}"));
                        }
                    }
                }
                else
                {
                    // Every OAuth grant type other than password falls through to the configured
                    // static token, sent as a bearer token without any request to the server.
                    restRequest.Headers.Add(new Tuple<string, string>("Authorization", $"Bearer {m3RestConfig.Auth.AuthSettings.OAuthSettings.DesignTimeOAuthSettings.StaticToken}"));
                }
            }
            else if (m3RestConfig.Auth.AuthSettings.BasicSettings.Enabled)
            {
                restRequest.OperationSecurityConfigurations.Add(new OperationSecurityConfiguration()
                {
                    OperationSecurityDefinition = new BasicAuthorizationDefinition()
                });
            }
        }

        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Parses a new configuration object from the dictionary, so blanking the passwords
            // below does not change the caller's dictionary.
            var m3RestConfiguration = ElbeRix.Flow.Connector.ConnectorConfiguration.FromDictionary<M3RestConnectorConfiguration>(configuration);

            // Clears all four stored passwords and keeps every other setting, so the exported
            // dictionary still round-trips through FromDictionary.
            if (m3RestConfiguration.Auth.AuthSettings?.BasicSettings != null)
            {
                m3RestConfiguration.Auth.AuthSettings.BasicSettings.DesignTimePassword = string.Empty;
                m3RestConfiguration.Auth.AuthSettings.BasicSettings.RuntimePassword = string.Empty;
            }
            if (m3RestConfiguration.Auth.AuthSettings?.OAuthSettings != null)
            {
                m3RestConfiguration.Auth.AuthSettings.OAuthSettings.DesignTimeOAuthSettings.Password = string.Empty;
                m3RestConfiguration.Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.Password = string.Empty;
            }


            return m3RestConfiguration.ToDictionary();
        }

        /// <summary>
        /// Returns client-authentication values only for the authorization_code grant. Missing
        /// settings and every other grant type produce an empty dictionary rather than null.
        /// </summary>
        public override Dictionary<string, string> GetClientCredentials()
        {
            if (ConnectorConfiguration.Auth.AuthSettings?.OAuthSettings?.RunTimeOAuthSettings == null)
            {
                return new Dictionary<string, string>();
            }

            RunTimeOAuthSettings RuntimeSettings = ConnectorConfiguration.Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings;

            if (RuntimeSettings.GrantType == "authorization_code")
            {
                return RuntimeSettings.ToDictionaryForClientAuthenticationGrant();
            }
            return new Dictionary<string, string>();
        }
    }
}
