/*
 * Looks up a workflow model by its version Guid through a single method.
 */
using System;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine
{
    /// <summary>
    /// WindowsCE - Version
    /// </summary>
	public interface IWorkflowSupplier
    {
        Workflow SupplyWorkflow(Guid version);
    }
}
