/*
 * Configure runs the Bootstrapper and hands its container to the host, so the Funq container that
 * NServiceKit passes in is left unused. Every service runner the host creates sends exceptions
 * through the same error service type.
 */
using System;
using Autofac;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Portal.Web.Common.Ioc;
using NServiceKit.ServiceHost;
using NServiceKit.WebHost.Endpoints;

namespace ElbeRix.Portal2.Session.Service.Misc
{
    /// <summary>
    /// The session service's NServiceKit host: 058's web services and this service's own, built from
    /// the Bootstrapper's container through 062's Autofac adapter; a failed call is answered by
    /// Portal2ErrorHandlingService.
    /// </summary>
    public class AppHost : AppHostBase
    {
        public AppHost() : base("Portal2 session service", typeof(WebExecutionService).Assembly, typeof(AppHost).Assembly)
        {
        }

        public override void Configure(Funq.Container container)
        {
            Bootstrapper.Create();
            this.UseAutofac(Bootstrapper.Container);
        }

        public override ServiceRunner<TRequest> CreateServiceRunner<TRequest>(ActionContext actionContext)
        {
            return new Portal2ServiceRunner<TRequest>(this, actionContext);
        }

        private sealed class Portal2ServiceRunner<TRequest> : ServiceRunner<TRequest>
        {
            /// <summary>
            /// This is resolved from the Bootstrapper container when each runner is constructed, so
            /// the container must already be built before the first request is served.
            /// </summary>
            private readonly Portal2ErrorHandlingService errorHandlingService = new Portal2ErrorHandlingService(Bootstrapper.Container.Resolve<INcLogger>());

            public Portal2ServiceRunner(IAppHost appHost, ActionContext actionContext) : base(appHost, actionContext)
            {
            }

            public override object HandleException(IRequestContext requestContext, TRequest request, Exception ex)
            {
                // The object NServiceKit receives for the failure is whatever the error service
                // returns for the exception. The request and request context are not used.
                return errorHandlingService.CreateResponseAndThrowError(ex);
            }
        }
    }
}
