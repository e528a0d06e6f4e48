/*
 * Describes one help request tied to a workflow execution: the login, a string Id alongside
 * handover, execution, workflow, version and process Guids, request and response comments, packed
 * deliverable content, status, language code, error text and instance and transaction names.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedHelpRequest
    {
        public string Id { get; set; }
        public string Login { get; set; }
        public Guid HandoverId { get; set; }
        public Guid ExecutionId { get; set; }
        public Guid Workflow { get; set; }
        public string WorkflowName { get; set; }
        public Guid WorkflowVersion { get; set; }
        public Guid ProcessIdentity { get; set; }
        public DateTime TimeStamp { get; set; }
        public string RequestComment { get; set; }
        public string ResponseComment { get; set; }
        public PackedContent DeliverableExecution { get; set; }
        public SharedHelpRequestStatus Status { get; set; }
        public string LanguageCode { get; set; }
        public string ErrorMessage { get; set; }
        public string InstanceName { get; set; }
        public string TransactionName { get; set; }
    }
}
