/*
 * Records one worker failure: which worker, its correlation id, when it happened, and an optional
 * message.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Services;

public class WorkerError
{
    public Guid WorkerId { get; set; }
    public Guid CorrelationId { get; set; }
    public DateTime At { get; set; }
    public string? Message { get; set; }
}
