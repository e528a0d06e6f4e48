/*
 * Contract for creating a server object from a portal workflow model and returning a Guid, and for
 * running workflows with a transient user or as machine workflows.
 */
using System;
using ElbeRix.Flow.Communication.DC.Portal;

namespace ElbeRix.Portal.Services.Execution
{
    public interface IPortalExecutionService
    {
        Guid CreateServerObject(Guid sittingKey, SharedPortalWorkflow workflowModel);

        void RunWorkflowWithTransientUser(Guid sittingKey, SharedPortalWorkflowExecution executionData);

        void RunMachineWorkflow(Guid sittingKey, SharedPortalWorkflowExecution executionData);
    }
}
