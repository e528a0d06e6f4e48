/*
 * Serializes and restores component step instances as JSON. The format is a version tag followed
 * by a parent section that the abstract step-instance converter writes or reads. Reading rebuilds
 * the instance by looking up its step in the workflow taken from the packing context.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters {
    public class ComponentStepInstanceTypeConverter : IJsonTypeConverter {
        private const int VERSION = 1;

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context) {
            
            reader.AssertVersionTag(VERSION);
            
            var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));
            // The workflow must already be on the context. The cast below throws if the step found
            // is not a component step.
            var workflow = context.Peek<Workflow>();

            return new ComponentStepInstance(container, context, (ComponentStep)workflow.FindWorkflowStep(container.StepIdentity));

        }
        public async ValueTask ToJson(ITypeConvertable canBeparsed, IJsonWriter writer, PackingContext context) {
            var assertionStepInstance = (ComponentStepInstance)canBeparsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(assertionStepInstance, writer, context));
        }
    }
}
