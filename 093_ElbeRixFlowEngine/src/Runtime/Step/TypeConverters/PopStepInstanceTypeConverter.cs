/*
 * Converts pop step instances to and from JSON. The layout is a version tag, the shared parent
 * block from WorkflowStepInstanceAbstractTypeConverter, then the result record as a known
 * RecordTrinket object. FromJson finds the PopStep by the parent's step identity in the workflow
 * on top of the context, so that workflow must be pushed before reading. ToJson writes the same
 * three parts in the same order.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
    using System.Threading.Tasks;
    using Data;
    using Framework.Serialization;
    using Framework.Serialization.Manual;
    using Runtime.Data;
    using ElbeRix.Flow.Engine.Model;

    public class PopStepInstanceTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string RESULT_RECORD_PROPERTY_NAME = "r";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));
            // When that identity belongs to a step of another type, the cast throws
            // InvalidCastException.
            var popStep = (PopStep)context.Peek<Model.Workflow>().FindWorkflowStep(container.StepIdentity);

            var resultRecord = await reader.ReadKnownObject<RecordTrinket>(RESULT_RECORD_PROPERTY_NAME, context);

            return new PopStepInstance(container, resultRecord, context, popStep);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var stepInstance = (PopStepInstance)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(stepInstance, writer, context));
            await writer.WriteKnownObjectAsync(RESULT_RECORD_PROPERTY_NAME, stepInstance.ResultRecord, context);
        }
    }
}
