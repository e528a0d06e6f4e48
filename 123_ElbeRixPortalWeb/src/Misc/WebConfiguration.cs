/*
 * Exposes portal settings in two ways: plain app settings read once per process through Lazy
 * fields, and Azure and OpenID settings fetched from the Flow server and cached in static fields.
 * The fetched values are loaded on a thread-pool thread by RunWithHttpContext, which carries the
 * request's HttpContext across so the loaders can build a Flow client. A failed server contact
 * returns null and leaves the cache empty, so the next access tries again;
 * ReloadOpenIdAndAzureCache clears both caches to force a refetch.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Portal.Web.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Configuration;

namespace ElbeRix.Portal.Web.Misc
{
    public static class WebConfiguration
    {
        public static List<string> CustomPortletContainerColors => customPortletContainerColors.Value;

        public static List<string> GraphColorList => graphColorList.Value;

        public static List<string> VisualPlanningColorList => visualPlanningColorList.Value;

        public static string PluginsDir => pluginsDir.Value;

        public static string TemplatesDir => templatesDir.Value;

        public static string ContentDir => contentDir.Value;

        public static string HelpAddress => helpAddress.Value;

        public static string PushEventTimeInterval => pushEventTimeInterval.Value;
        /// <summary>
        /// Cached server results; null means not yet loaded, last contact failed, or cleared by
        /// ReloadOpenIdAndAzureCache.
        /// </summary>
        private static AzureConfig azureConfigOrNull = null;
        private static OpenIdConfiguration openIdConfigurationOrNull = null;

        public static void ReloadOpenIdAndAzureCache()
        {
            azureConfigOrNull = null;
            openIdConfigurationOrNull = null;
        }

        private static async Task<AzureConfig> GetAzureConfigOrNull()
        {
            if (azureConfigOrNull != null)
            {
                return azureConfigOrNull;
            }

            var clientProvider = new PortalClientProvider(
                new WebContextProvider(),
                new ElbeRix.Framework.DotNet.Configuration.DotNetConfigurationManager(new WebConfigurationProvider()),
                new ElbeRix.Framework.Diagnostic.Log.NcLoggerEmpty());

            // Read before the first await, because RunWithHttpContext clears HttpContext.Current
            // once this method returns its task.
            var httpContext = HttpContext.Current;
            var language = "en";
            var clientInfo = await clientProvider.GetFlowClient(httpContext, language, Guid.Empty.ToString(), null).MakeContact();

            if (!clientInfo.IsSuccess) {
                return azureConfigOrNull;
            }

            // Copies only the three Azure fields from the server info.
            AzureConfig azureConfig = new AzureConfig
            {
                IncludeDomain = clientInfo.Result.ServerInfo.AzureIncludeDomain,
                AzureClientId = clientInfo.Result.ServerInfo.AzureClientId,
                AzureTenant = clientInfo.Result.ServerInfo.AzureTenant
            };

            azureConfigOrNull = azureConfig;

            return azureConfig;
        }

        private static async Task<ElbeRix.Flow.Client.Web.DataAccessLayer.Misc.OpenIdConfiguration> GetOpenIdConfigurationOrNull()
        {
            if (openIdConfigurationOrNull != null)
            {
                return openIdConfigurationOrNull;
            }

            var clientProvider = new PortalClientProvider(
                new WebContextProvider(),
                new ElbeRix.Framework.DotNet.Configuration.DotNetConfigurationManager(new WebConfigurationProvider()),
                new ElbeRix.Framework.Diagnostic.Log.NcLoggerEmpty());

            var httpContext = HttpContext.Current;
            var language = "en";
            var clientInfo = await clientProvider.GetFlowClient(httpContext, language, Guid.Empty.ToString(), null).MakeContact();

            if (!clientInfo.IsSuccess)
            {
                return openIdConfigurationOrNull;
            }

            var configuration = clientInfo.Result.OpenIdConfiguration;

            // AuthenticationFlow is converted between enum types by name, ignoring case, so a name
            // missing from the target enum makes Enum.Parse throw; ExtraQueryParams falls back to
            // "{}" unless IsValidExtraQueryParams accepts it.
            ElbeRix.Flow.Client.Web.DataAccessLayer.Misc.OpenIdConfiguration openIdConfig = new ElbeRix.Flow.Client.Web.DataAccessLayer.Misc.OpenIdConfiguration
            {
                AuthenticationFlow = (AuthenticationFlow)Enum.Parse(typeof(AuthenticationFlow), configuration.AuthenticationFlow.ToString(), true),
                AuthorityUrl = configuration.AuthorityUrl,
                ClientId = configuration.ClientId,
                DoNotRequireAccessTokenHash = configuration.DoNotRequireAccessTokenHash,
                DoNotRequireAuthorizationCodeHash = configuration.DoNotRequireAuthorizationCodeHash,
                DoNotValidateDiscoveryEndpoints = configuration.DoNotValidateDiscoveryEndpoints,
                DoNotValidateIssuerName = configuration.DoNotValidateIssuerName,
                ExcludeDomain = configuration.ExcludeDomain,
                IsActive = configuration.IsActive,
                Scope = configuration.Scope,
                UserNameClaimsKey = configuration.UserNameClaimsKey,
                AllowUserPasswordLogin = configuration.AllowUserPasswordLogin,
                ExtraQueryParams = IsValidExtraQueryParams(configuration.ExtraQueryParams) ? configuration.ExtraQueryParams : "{}",
                ClockSkew = configuration.ClockSkew,
                EphemeralBrowserSession = configuration.EphemeralBrowserSession,
            };

            openIdConfigurationOrNull = openIdConfig;

            return openIdConfig;
        }

        /// <summary>
        /// Each read blocks on RunWithHttpContext; after the first successful load it returns the
        /// cached object.
        /// </summary>
        public static ElbeRix.Flow.Client.Web.DataAccessLayer.Misc.AzureConfig AzureConfiguration => RunWithHttpContext(GetAzureConfigOrNull);

        public static OpenIdConfiguration OpenIdConfiguration => RunWithHttpContext(GetOpenIdConfigurationOrNull);

        /// <summary>
        /// Runs an async loader synchronously. The pool thread has no HttpContext, so the captured
        /// one is set for the loader and cleared in finally; GetResult returns the loader's value
        /// or rethrows its exception.
        /// </summary>
        private static T RunWithHttpContext<T>(Func<Task<T>> loader)
        {
            var httpContext = HttpContext.Current;
            return Task.Run(() =>
            {
                HttpContext.Current = httpContext;
                try
                {
                    return loader();
                }
                finally
                {
                    // Runs as soon as loader() returns its task, at its first incomplete await,
                    // not when loading finishes.
                    HttpContext.Current = null;
                }
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Accepts only a non-empty string that starts with "{", ends with "}" and parses as JSON;
        /// e.g. {"prompt":"login"} passes, while prompt=login fails the brace test and {prompt}
        /// fails parsing, both returning false.
        /// </summary>
        private static bool IsValidExtraQueryParams(string param)
        {
            try
            {
                if (string.IsNullOrEmpty(param) ||
                    !param.StartsWith("{") ||
                    !param.EndsWith("}"))
                {
                    return false;
                }
                else
                {
                    JToken.Parse(param);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Lowercased so a true IsActive gives "true"; an inactive config or a null one from a
        /// failed contact gives "false". Reading it may contact the server when nothing is cached.
        /// </summary>
        public static string OpenIdActive => (OpenIdConfiguration?.IsActive ?? false).ToString().ToLower();

        /// <summary>
        /// Each list splits its setting on commas and trims entries, so "red, blue ,green" gives
        /// red, blue, green; empty entries such as in "a,,b" stay as empty strings.
        /// </summary>
        private static readonly Lazy<List<string>> customPortletContainerColors = new Lazy<List<string>>(() =>
            WebConfigurationManager.AppSettings["CustomPortletContainerColors"].Split(',').Select(sValue => sValue.Trim()).ToList());

        private static readonly Lazy<List<string>> graphColorList = new Lazy<List<string>>(() =>
            WebConfigurationManager.AppSettings["GraphColorList"].Split(',').Select(sValue => sValue.Trim()).ToList());

        private static readonly Lazy<List<string>> visualPlanningColorList = new Lazy<List<string>>(() =>
            WebConfigurationManager.AppSettings["VisualPlanningColorList"].Split(',').Select(sValue => sValue.Trim()).ToList());

        /// <summary>
        /// Raw setting strings, read on first access and kept for the process lifetime;
        /// ReloadOpenIdAndAzureCache does not reset these.
        /// </summary>
        private static readonly Lazy<string> pluginsDir = new Lazy<string>(() => WebConfigurationManager.AppSettings["pluginsDir"]);

        private static readonly Lazy<string> templatesDir = new Lazy<string>(() => WebConfigurationManager.AppSettings["templatesDir"]);

        private static readonly Lazy<string> contentDir = new Lazy<string>(() => WebConfigurationManager.AppSettings["contentDir"]);

        private static readonly Lazy<string> helpAddress = new Lazy<string>(() => WebConfigurationManager.AppSettings["helpAddress"]);

        private static readonly Lazy<string> pushEventTimeInterval = new Lazy<string>(() => WebConfigurationManager.AppSettings["PushEventTimeInterval"]);
    }
}
