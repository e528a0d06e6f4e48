/*
 * Database form of per-queue monitoring settings: whether incoming and outgoing messages are
 * logged, plus three optional paths.
 */
namespace Elberix.Connector.Service.Core.Areas.Queue.DBModel
{
    public class QueueMonitoringSettings
    {
        public Guid Id { get; set; } = Guid.Empty;
        public string QueueName { get; set; }
        public bool LogIncomingMessages { get; set; }
        public bool LogOutgoingMessages { get; set; }
        public string? BasePath { get; set; }
        public string? IncomingMessagesPath { get; set; }
        public string? OutgoingMessagesPath { get; set; }
    }
}
