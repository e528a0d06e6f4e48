/*
 * Converts script step instances to and from JSON. The layout is only a version tag and the shared
 * parent block from WorkflowStepInstanceAbstractTypeConverter. FromJson rebuilds the instance from
 * that block and from the ScriptStep found by its identity in the workflow on top of the context.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
    using System.Threading.Tasks;
    using Framework.Serialization.Manual;
    using Framework.Serialization;
    using ElbeRix.Flow.Engine.Model;

    public class ScriptStepInstanceTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));

            var step = (ScriptStep)context.Peek<Model.Workflow>().FindWorkflowStep(container.StepIdentity);

            // Nothing here is awaited, so the result is wrapped in an already completed ValueTask.
            return new ValueTask<ITypeConvertable>(new ScriptStepInstance(container, context, step));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var stepInstance = (ScriptStepInstance)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(stepInstance, writer, context));

            return new ValueTask();
        }
    }
}
