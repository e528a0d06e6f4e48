/*
 * Copies an ASP.NET Core HealthReport into a serializable shape whose entries hold an exception
 * only as its message text. CreateFrom builds one entry per source entry under the same key and
 * carries over the overall status and total duration.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace Elberix.Connector.Service.Core.Areas.HealthCheck;

public class DetailedHealthReport
{
    public DetailedHealthReport(Dictionary<string, HealthReportEntry> entries, TimeSpan totalDuration)
    {
        // A null dictionary is replaced with an empty one, so Entries is never null.
        Entries = entries ?? new Dictionary<string, HealthReportEntry>();
        TotalDuration = totalDuration;
    }

    public HealthStatus Status { get; set; }
    public TimeSpan TotalDuration { get; set; }
    public Dictionary<string, HealthReportEntry> Entries { get; }

    public static DetailedHealthReport CreateFrom(HealthReport report)
    {
        var healthReport = new DetailedHealthReport(new Dictionary<string, HealthReportEntry>(), report.TotalDuration)
        {
            Status = (HealthStatus)report.Status,
        };
            
        foreach (var entry in report.Entries)
        {
            var reportEntry = new HealthReportEntry
            {
                Data = entry.Value.Data,
                Description = entry.Value.Description,
                Duration = entry.Value.Duration,
                Status = (HealthStatus)entry.Value.Status,
            };

            // When a check threw, its message is stored and also fills the description if the
            // check gave none. For example, a null description with exception "timeout" gives
            // Description "timeout".
            if (entry.Value.Exception != null)
            {
                var message = entry.Value.Exception?.Message;
                reportEntry.Exception = message;
                reportEntry.Description = entry.Value.Description ?? message;
            }

            reportEntry.Tags = entry.Value.Tags;

            healthReport.Entries.Add(entry.Key, reportEntry);
        }

        return healthReport;
    }
}
