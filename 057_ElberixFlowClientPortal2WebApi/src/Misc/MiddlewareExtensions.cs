/*
 * Extension methods called on the built WebApplication during startup, each returning the app so
 * calls can be chained. One wires the exception-handling middleware with the logger and exception
 * mapper from the container. The other runs the portal bootstrapper.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Web.Api.ErrorHandling;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc
{
    public static class MiddlewareExtensions
    {
        public static WebApplication AddExceptionMapperMiddleware(this WebApplication app)
        {
            var log = app.Services.GetService<ILog>();
            var middlewareExceptionMapper = app.Services.GetService<IMiddlewareExceptionMapper>();
            app.ConfigureExceptionHandler(log, middlewareExceptionMapper);
            return app;
        }

        public static WebApplication RunPortalBootstraper(this WebApplication app)
        {
            // A scope is created so that scoped services the bootstrapper needs can be resolved
            // outside a request. They are disposed when the block ends.
            using (var scope = app.Services.CreateScope())
            {
                var provider = scope.ServiceProvider;
                var bootstrapper = provider.GetRequiredService<IPortalBootstrapper>();
                bootstrapper.Run();
            }

            return app;
        }
    }
}
