/*
 * Immutable record giving a named queue's request and response lengths with a correlation id;
 * every member must be set.
 */
namespace Elberix.Connector.Service.Core.Areas.Queue.Events;

public record QueueLengthChanged
{
    public required string QueueName { get; init; }
    
    public required int ResponseQueueLength { get; init; }
    
    public required int RequestQueueLength { get; init; }
    
    public required Guid CorrelationId { get; init; }
}
