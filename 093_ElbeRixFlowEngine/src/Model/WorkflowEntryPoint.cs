/*
 * Abstract starting step of a workflow: a single-connection step with no data nodes whose run
 * instance records the caller's login. Packing wraps the base step's packed form as its parent.
 * Both unpacking constructors register the entry point with the workflow on top of the packing
 * context, so that workflow must be pushed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model
{
    public abstract class WorkflowEntryPoint : SingleConnectionStep
    {
        protected WorkflowEntryPoint(Workflow workflow)
            : base(workflow, Enumerable.Empty<DataNode>())
        {
        }

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            // The login comes from the runtime context's user identity, and the task is returned
            // already completed, so nothing is awaited.
            return Task.FromResult((WorkflowStepInstance)new EntryPointInstance(this, runtimeContext.UserIdentity.Login));
        }

        public override IEnumerable<String> GetNamesOfUsedVariables()
        {
            // This is an empty iterator, because an entry point reads no variables.
            yield break;
        }

        public PackedWorkflowEntryPoint PackWorkflowEntryPoint(PackingContext packingContext)
        {
            return new PackedWorkflowEntryPoint().WithParent(PackSingleConnectionStep(packingContext));
        }

        protected WorkflowEntryPoint(PackedWorkflowEntryPoint packed, PackingContext context)
            : base(packed.Parent, context)
        {
            context.Peek<Workflow>().AddEntryPoint(this);
        }

        protected WorkflowEntryPoint(WorkflowEntryPointContainer container, PackingContext context) : base(container.Parent, context)
        {
            context.Peek<Workflow>().AddEntryPoint(this);
        }
    }
}
