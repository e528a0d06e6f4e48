/*
 * Holds one health check's result in serializable form, with the exception kept only as its
 * message text.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace Elberix.Connector.Service.Core.Areas.HealthCheck;

public class HealthReportEntry
{
    public IReadOnlyDictionary<string, object>? Data { get; set; }
    public string? Description { get; set; }
    public TimeSpan Duration { get; set; }
    public string? Exception { get; set; }
    public HealthStatus Status { get; set; }
    public IEnumerable<string>? Tags { get; set; }
}
