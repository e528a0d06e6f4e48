/*
 * Carries one help request tied to a workflow run: the login, handover, execution, workflow,
 * version and process ids, request and response comments, status and a PackedContent value. Id is
 * a string while the related identifiers are Guids, and nothing is initialized, so every reference
 * member starts null.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedHelpRequest
    {
        public String Id { get; set; }

        public String Login { get; set; }

        public Guid HandoverId { get; set; }

        public Guid ExecutionId { get; set; }

        public Guid Workflow { get; set; }

        public String WorkflowName { get; set; }

        public Guid WorkflowVersion { get; set; }

        public Guid ProcessIdentity { get; set; }

        public DateTime TimeStamp { get; set; }

        public String RequestComment { get; set; }

        public String ResponseComment { get; set; }

        public PackedContent DeliverableExecution { get; set; }

        public SharedHelpRequestStatus Status { get; set; }

        public String LanguageCode { get; set; }

        public String ErrorMessage { get; set; }

        public String InstanceName { get; set; }

        public String TransactionName { get; set; }
    }
}
