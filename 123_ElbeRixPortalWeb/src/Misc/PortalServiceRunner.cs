using Microsoft.Extensions.Logging.Abstractions;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Json;
using NServiceKit.ServiceHost;
using NServiceKit.WebHost.Endpoints;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace ElbeRix.Portal.Web.Misc
{
    public class PortalServiceRunner<T> : ServiceRunner<T>
    {
        private readonly PortalErrorHandlingService errorHandlingService;

        private readonly RemoteAuthenticationServer remoteAuthenticator;

        private readonly List<string> _requestsToSkip = new List<string>
        {
            "/translations",
            "/credentials",
            "/login",
            "/takeBackSitting",
            "/validateSitting",
            "/icon",
            "/migration",
            "/installation",
            "/installPlugins",
            "/pluginConfigrations",
            "/connectors",
            "/portletInternalNameValidate",
            "/editorType",
            "/featureFlags",
            "/logo",
            "/pushEvents",
            "/getPushEvents",
            "/joinSession",
            "/portalToFlowHome"
        };

        public PortalServiceRunner(IAppHost appHost, ActionContext actionContext) : base(appHost, actionContext)
        {
            remoteAuthenticator = new RemoteAuthenticationServer(new WebChannelProvider().CreateRemoteChannel(WebConfigurationManager.AppSettings.Get("flowServerAddress"), false),
                new JsonDotNetSerializer(),
                new NullDiagnosticConfiguration());

            errorHandlingService = new PortalErrorHandlingService(new NcLoggerEmpty());
        }

        public override void OnBeforeExecute(IRequestContext requestContext, T request)
        {
            if (_requestsToSkip.Any(requestToSkip => IsRouteOf(requestContext.PathInfo, requestToSkip)))
            {
                return;
            }

            var sittingKey = requestContext.GetHeader("SITTING_KEY");
            var languageCode = requestContext.GetHeader("Language");

            var validation = Task.Run(async () =>
            {
                return await RootTimeMeasurement.MeasureAsync("TAKE_BACK_SITTING", async measurement =>
                {
                    return await remoteAuthenticator.ValidateSitting(Guid.Parse(sittingKey));
                }, null);
            }).GetAwaiter().GetResult();

            if (!validation.IsSuccess)
            {
                var cacheDataService = DependencyResolver.Current.GetService<ICacheDataProvider>();
                throw validation.Failure.ToUserMessageException(cacheDataService.GetTranslations(languageCode));
            }

        }

        public override object HandleException(IRequestContext requestContext, T request, Exception ex)
        {
            return errorHandlingService.CreateResponseAndThrowError(ex);
        }

        private static bool IsRouteOf(string pathInfo, string route)
        {
            if (string.IsNullOrEmpty(pathInfo))
            {
                return false;
            }

            var path = pathInfo.TrimEnd('/');
            return string.Equals(path, route, StringComparison.Ordinal)
                || path.StartsWith(route + "/", StringComparison.Ordinal);
        }
    }
}
