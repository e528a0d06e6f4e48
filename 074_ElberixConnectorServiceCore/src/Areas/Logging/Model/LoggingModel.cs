/*
 * Carries one log entry with its time, level, category, correlation id and partner name for the
 * live log.
 */
using Microsoft.Extensions.Logging;

namespace Elberix.Connector.Service.Core.Areas.Logging.Model;

/// <summary>One line of the live log.</summary>
public class LiveLoggingItem
{
    public DateTime Time { get; set; }

    public LogLevel LogLevel { get; set; }

    public string Category { get; set; }

    public string CorrelationId { get; set; }

    public string PartnerName { get; set; }

    public string Log { get; set; }
}
