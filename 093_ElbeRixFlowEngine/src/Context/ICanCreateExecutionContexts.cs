/*
 * Contract for creating contexts for nested executions and for issuing fresh execution identities
 * for them. The first overload defaults both user-restriction flags to false; the second also
 * takes an application package id and requires both flags.
 */
using ElbeRix.Flow.Engine.Model;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Context
{
    public interface ICanCreateExecutionContexts
    {
        ValueTask<IExecutionContext> CreateExecutionContext(
            Guid workflowVersion, 
            Guid executionIdentity, 
            Guid? processIdentity, 
            IWorkflowSupplier workflowSupplier,
            bool preventUserGoBack = false,
            bool preventUserToPause = false);

        ValueTask<IExecutionContext> CreateExecutionContext(
            Guid workflowVersion, 
            Guid executionIdentity, 
            Guid? processIdentity, 
            IWorkflowSupplier workflowSupplier,
            Guid applicationPackageId,
            bool preventUserGoBack,
            bool preventUserToPause);

        Guid CreateUniqueExecutionIdentity();
    }
}
