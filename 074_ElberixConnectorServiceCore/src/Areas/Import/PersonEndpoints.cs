/*
 * Maps two POST routes that sign in with the BasicAuthenticationHandler scheme and work on a
 * configuration found by name. Export asks the registered exporter for the file and returns it as
 * CSV; import passes the request body and container to the registered importer and returns its
 * count. Both answer 404 when the service for the route is not registered or no configuration has
 * that name.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Export.Services;
using Elberix.Connector.Service.Core.Areas.Import.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;

namespace Elberix.Connector.Service.Core.Areas.Import;

/// <summary>
/// api/persons/{configuration}/export (the file in the answer) and api/persons/{configuration}/import?container=
/// (the file as the body; answers how many persons it created) for a connector that registers a person
/// exporter and importer; a user of this service signs in with HTTP Basic. {configuration} is a
/// configuration's name.
/// </summary>
public static class PersonEndpoints
{
    public static void MapPersonImportExport<TConfig>(this IApplicationBuilder app) where TConfig : CoreConnectorConfigurationBase
    {
        app.UseEndpoints(endpoints =>
        {
            // The scheme name must match the one the handler is registered under.
            var signIn = new AuthorizeAttribute { AuthenticationSchemes = "BasicAuthenticationHandler" };
            endpoints.MapPost("api/persons/{configuration}/export", async (string configuration, HttpContext http) =>
            {
                var exporter = http.RequestServices.GetService<IAssemblyBasedPersonExporter>();
                var found = await Find<TConfig>(http, configuration);
                if (exporter == null || found == null)
                    return Results.NotFound();
                // The whole file is kept in memory and copied out as an array; the exporter's
                // count is not returned.
                var file = new MemoryStream();
                await exporter.ExportAsync(found, file, http.RequestAborted);
                return Results.File(file.ToArray(), "text/csv", configuration + ".csv");
            }).RequireAuthorization(signIn);
            // container is not in the route, so it binds from the query string.
            endpoints.MapPost("api/persons/{configuration}/import", async (string configuration, string container, HttpContext http) =>
            {
                var importer = http.RequestServices.GetService<IAssemblyBasedPersonImporter<TConfig>>();
                var found = await Find<TConfig>(http, configuration);
                if (importer == null || found == null)
                    return Results.NotFound();
                return Results.Ok(await importer.ImportAsync(found, http.Request.Body, container, http.RequestAborted));
            }).RequireAuthorization(signIn);
        });
    }

    /// <summary>
    /// Takes the first configuration with exactly that name, then loads it again by id with an
    /// internal ad-hoc request context; null when no name matches.
    /// </summary>
    private static async Task<TConfig> Find<TConfig>(HttpContext http, string name) where TConfig : CoreConnectorConfigurationBase
    {
        var repository = http.RequestServices.GetRequiredService<IConfigurationRepository<TConfig>>();
        var match = (await repository.GetAllConfigurationsAsync(http.RequestAborted)).FirstOrDefault(c => c.Name == name);
        return match == null ? null : await repository.GetConfigurationByIdAsync(match.Id, http.RequestServices.GetRequiredService<IRequestContextFactory>().CreateInternalAdHocContext(), http.RequestAborted);
    }
}
