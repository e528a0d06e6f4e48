/*
 * Lightweight branding session that reaches the server through one RemoteBrandingPortableServer
 * built per session. Each call opens a root time measurement and wraps the server in a new
 * ServerErrorTranslationBus that carries the session's translations. It then forwards either the
 * current sitting key or the caller's stream callback.
 */
using System;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Util;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Framework.DependencyInjection;

namespace ElbeRix.Flow.Client.Sessions
{
    public class BrandingPortableSession
    {
        private IFlowSession FlowSession { get; set; }

        private IBrandingServer<Guid> Server { get; set; }

        public BrandingPortableSession(IFlowSession flowSession)
        {
            this.FlowSession = flowSession;

            // The server gets its own remote channel from the flow client and uses a
            // NullDiagnosticConfiguration.
            Server = new RemoteBrandingPortableServer(
                this.FlowSession.FlowClient.CreateRemoteChannel(),
                this.FlowSession.FlowClient.Serializer,
                new NullDiagnosticConfiguration());
        }

        /// <summary>
        /// A new bus is built for every call, so each request is translated with the session's
        /// current Translations.
        /// </summary>
        private ServerErrorTranslationBus<IBrandingServer<Guid>> CreateRuntimeServerBus()
        {
            return new ServerErrorTranslationBus<IBrandingServer<Guid>>(Server, FlowSession.Translations);
        }

        /// <summary>
        /// Use full featured version in <see cref="BrandingSession"/>
        /// </summary>
        public Task<SharedTheme> GetActiveTheme()
        {
            return RootTimeMeasurement.MeasureAsync((measurement) =>
                CreateRuntimeServerBus().CallAsync((brandingServer, measure) => 
                brandingServer.GetActiveTheme(this.FlowSession.SittingKey), measurement));
        }

        public async Task<bool> GetLogoContent(Action<Stream> logoContentAction)
        {
            var result = 
               await RootTimeMeasurement.MeasureAsync((measurement) =>
                    CreateRuntimeServerBus().CallAsync((brandingServer, measure) =>
                    brandingServer.GetLogoContent(logoContentAction), measurement));

            // A null result counts as no logo, so only an explicit true gives true.
            return result.HasValue && result.Value;
        }
    }
}
