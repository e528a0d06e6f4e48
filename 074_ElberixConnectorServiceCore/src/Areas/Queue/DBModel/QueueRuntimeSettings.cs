/*
 * Database form of a queue's runtime settings: maximum queue length and retry delay, with an Id.
 */
namespace Elberix.Connector.Service.Core.Areas.Queue.DBModel
{
    public class QueueRuntimeSettings
    {
        public Guid Id { get; set; } = Guid.Empty;
        public string QueueName { get; set; }
        public int MaxQueueLength { get; set; }
        public TimeSpan RetryDelay { get; set; }
    }
}
