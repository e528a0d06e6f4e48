/*
 * A plain mutable holder for a ticket, workflow and session identifier string.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    public class WorkflowExecutionTicket
    {
        public string TicketId { get; set; }
        public string WorkflowId { get; set; }
        public string SessionId { get; set; }
    }
}
