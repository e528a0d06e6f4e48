using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model;
using System;
using System.Linq;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// Provides the embedded subworkflow of a workflow to a client execution.
    /// 
    /// NOTE: May be obsolete when subworkflow modeling is removed.
    /// </summary>
    internal class EmbeddedWorkflowSupplier : IWorkflowSupplier
    {
        readonly Workflow workflow;
        readonly IWorkflowSupplier outer;

        public EmbeddedWorkflowSupplier(Workflow workflow, IWorkflowSupplier outer)
        {
            this.workflow = workflow;
            this.outer = outer;
        }

        public Workflow SupplyWorkflow(System.Guid version)
        {
            // The first embedded match wins; with no match the call goes to the outer supplier, so
            // lookups chain outward.
            var embeddedWorkflow = workflow.EmbeddedWorkflows.FirstOrDefault(w => w.Version == version);

            return embeddedWorkflow ?? outer.SupplyWorkflow(version);
        }
    }
}
