/*
 * Converts push step instances to and from JSON. The layout is a version tag, the shared parent
 * block from WorkflowStepInstanceAbstractTypeConverter, then the saved trinkets as a known
 * TrinketDictionary object. FromJson reads the trinkets before it finds the PushStep in the
 * workflow on top of the context. ToJson writes the parts in the order that FromJson reads them.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
    using System.Threading.Tasks;
    using Framework.Serialization.Manual;
    using Framework.Serialization;
    using ElbeRix.Flow.Engine.Model;

    public class PushStepInstanceTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string SAVED_TRINKETS_PROPERTY_NAME = "s";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));

            var savedTrinkets = await reader.ReadKnownObject<TrinketDictionary>(SAVED_TRINKETS_PROPERTY_NAME, context);

            // The cast throws InvalidCastException when the parent's step identity resolves to a
            // step of another type.
            var pushStep = (PushStep)context.Peek<Model.Workflow>().FindWorkflowStep(container.StepIdentity);

            return new PushStepInstance(container, savedTrinkets, context, pushStep);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var stepInstance = (PushStepInstance)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(stepInstance, writer, context));
            await writer.WriteKnownObjectAsync(SAVED_TRINKETS_PROPERTY_NAME, stepInstance.SavedTrinkets, context);
        }
    }
}
