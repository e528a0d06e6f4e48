/*
 * Entry point that builds the portal web API. It registers SignalR, controllers, Swagger,
 * authentication, CORS, caching, portal services, migrations, plugin packages and HttpClient. It
 * then sets up the request pipeline, runs the portal bootstrapper and starts serving.
 */
using System;
using System.Data;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Syncfusion.Licensing;
using Elberix.Flow.Client.Portal2.DAL;
using Microsoft.AspNetCore.Http.Connections;
using Elberix.Flow.Client.Portal2.Web.Api.Models.Notification;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;

class Program
{
    static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

        builder.Services.AddPortalSingalR()
                        .AddPortalControllers()
                        .AddPortalSwagger(builder)
                        .AddPortalAuthentication()
                        .AddPortalCorsPolicy(builder)
                        .AddMemoryCache()
                        .AddPortalServices()
                        .AddPortalMigrations()
                        .AddPortalPluginPackages()
                        .AddHttpClient();

        var app = builder.Build();

        if (app.Environment.IsDevelopment())
        {
            app.UseDeveloperExceptionPage();
        }

        // HTTPS redirection is skipped in development and whenever the SkipHttpsRedirection
        // setting is true. A missing setting reads as false.
        if (!app.Environment.IsDevelopment() && !app.Configuration.GetValue<bool>("SkipHttpsRedirection"))
        {
            app.UseHttpsRedirection();
        }
        
        // The exception mapper is added before routing so that exceptions from later middleware
        // and controllers pass through it.
        app.AddExceptionMapperMiddleware();

        app.UseRouting();

        // CORS sits after routing and before authentication and authorization, the order ASP.NET
        // Core expects for endpoint-aware policies.
        app.UseCors("MyPolicy");

        app.UseAuthentication();

        app.UseAuthorization();

        app.MapControllers();

        // The hub accepts only WebSockets and long polling. Server-sent events are left out.
        app.MapHub<NotificationHub>("/notifications", options =>
            options.Transports = HttpTransportType.WebSockets | HttpTransportType.LongPolling);

        app.UseSwagger();

        // The Swagger UI path is relative and embeds the configured Version value, so it has to
        // match the name of the generated Swagger document.
        app.UseSwaggerUI(x =>
            x.SwaggerEndpoint($"../swagger/{builder.Configuration["Version"]}/swagger.json",
                "Checkout Elberix Portal 2 Api"));

        // Bootstrapping runs once, synchronously, after the pipeline is configured and before Run
        // starts listening.
        app.RunPortalBootstraper();

        app.Run();
    }
}
