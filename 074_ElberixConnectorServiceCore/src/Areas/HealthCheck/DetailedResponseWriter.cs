/*
 * Writes a health report to the HTTP response as camel-cased JSON, with enums as strings and null
 * properties left out. The serializer options are built once, on first use, and then reused for
 * every response.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace Elberix.Connector.Service.Core.Areas.HealthCheck;

public static class DetailedResponseWriter
{
    private static readonly Lazy<JsonSerializerOptions> Options = new(CreateJsonOptions);

    public static async Task WriteHealthCheckDetailedResponse(HttpContext httpContext, HealthReport? report)
    {
        if (report == null)
        {
            // With no report, the body is an empty JSON object and no content type is set.
            await httpContext.Response.BodyWriter.WriteAsync("{}"u8.ToArray());
            return;
        }
            
        httpContext.Response.ContentType = "application/json";
            
        var detailedReport = DetailedHealthReport.CreateFrom(report);
            
        await JsonSerializer.SerializeAsync(httpContext.Response.Body, detailedReport, Options.Value);
    }

    private static JsonSerializerOptions CreateJsonOptions()
    {
        var options = new JsonSerializerOptions
        {
            AllowTrailingCommas = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        };

        options.Converters.Add(new JsonStringEnumConverter());

        return options;
    }
}
