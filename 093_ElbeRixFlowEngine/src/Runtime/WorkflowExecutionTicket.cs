/*
 * Plain data holder that pairs a ticket id with workflow and session ids.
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
