/*
 * A step instance marking the exit from a component step, with a single outgoing connection. It is
 * always retained in the resting trail and during consolidation; the second constructor rebuilds
 * it when deserializing.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step;

internal sealed class ComponentExitStepInstance : SingleConnectionStepInstance, ITypeConvertable
{
    public ComponentExitStepInstance(ComponentStep step)
        : base(step)
    {
    }

    internal ComponentExitStepInstance(WorkflowStepInstanceContainer container, PackingContext packingContext, WorkflowStep workflowStep)
        : base(container, packingContext, workflowStep)
    {
    }

    internal override bool ShouldRetainInRestingTrail() => true;

    internal override bool ShouldRetainDuringConsolidation() => true;
}
