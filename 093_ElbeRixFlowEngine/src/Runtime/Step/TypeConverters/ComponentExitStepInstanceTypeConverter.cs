/*
 * Serializes a component exit step instance as a version tag followed by the shared step-instance
 * fields. Reading checks the tag and reads those fields. It then pops one Workflow off the context
 * and looks up the step by identity in the workflow left on top.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;

public class ComponentExitStepInstanceTypeConverter : IJsonTypeConverter
{
    private const int Version = 1;

    public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
    {
        reader.AssertVersionTag(Version);
        var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));
        // The lookup uses the workflow beneath the one popped, so the context must hold at least
        // two workflows here.
        context.Pop<Workflow>();
        // The cast throws InvalidCastException if the identity resolves to a step that is not a
        // ComponentStep.
        var step = (ComponentStep)context.Peek<Workflow>().FindWorkflowStep(container.StepIdentity);

        return new ValueTask<ITypeConvertable>(new ComponentExitStepInstance(container, context, step));
    }

    public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
    {
        var assertionStepInstance = (ComponentExitStepInstance)canBeParsed;

        // The write order mirrors FromJson: the version tag first, then the parent fields.
        writer.WriteVersionTag(Version);
        writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(assertionStepInstance, writer, context));

        return new ValueTask();
    }
}
