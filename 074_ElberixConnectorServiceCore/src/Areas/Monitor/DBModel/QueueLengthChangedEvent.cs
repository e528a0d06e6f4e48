/*
 * Entity for one row of the queue event log, holding a named queue's request and response lengths,
 * the time they were taken and a correlation id.
 */
namespace Elberix.Connector.Service.Core.Areas.Monitor.DBModel;

using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using DbContext;

public class QueueLengthChangedEvent
{
    public int Id { get; set; }
    
    [MaxLength(60)]
    public string? QueueName { get; set; }
    
    public int ResponseQueueLength { get; set; }

    public int RequestQueueLength { get; set; }
    
    public DateTime At { get; set; }

    public Guid CorrelationId { get; set; }
}
