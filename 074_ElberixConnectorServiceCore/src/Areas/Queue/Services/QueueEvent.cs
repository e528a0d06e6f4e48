/*
 * There will be an event per correlation ID.
 * Both request and response phase will share the same event.
 * As response could be missing, this will not necessarily be timestamped.
 */

namespace Elberix.Connector.Service.Core.Areas.Queue.Services;

public record QueueEvent
{
    public required Guid CorrelationId { get; init; }
    public required DateTime EnteredRequestQueue { get; init; }
    public DateTime? LeftRequestQueue { get; set; }
    public DateTime? EnteredResponseQueue { get; set; }
    public DateTime? LeftResponseQueue { get; set; }

    public bool IsInRequestQueue => !this.LeftRequestQueue.HasValue;
    /// <summary>
    /// This also requires LeftRequestQueue, so a response timestamp on its own does not count as
    /// being in the response queue.
    /// </summary>
    public bool IsInResponseQueue => this.LeftRequestQueue.HasValue && this.EnteredResponseQueue.HasValue && !this.LeftResponseQueue.HasValue;
    /// <summary>
    /// Depends only on LeftResponseQueue, whatever the earlier timestamps hold.
    /// </summary>
    public bool Processed => this.LeftResponseQueue.HasValue;
}
