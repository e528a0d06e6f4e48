/*
 * Creates an execution context for a workflow version and an execution identity, with an optional
 * process identity and a workflow supplier, and can mint fresh execution identities.
 */
using System;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Context
{
    public interface ICanCreateExecutionContexts
    {
		IExecutionContext CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier);
		Guid CreateUniqueExecutionIdentity();
    }
}
