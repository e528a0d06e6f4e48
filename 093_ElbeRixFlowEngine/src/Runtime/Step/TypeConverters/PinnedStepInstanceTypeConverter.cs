/*
 * Converts pinned step instances to and from JSON. FromJson checks the version tag and reads the
 * shared parent block through WorkflowStepInstanceAbstractTypeConverter. It uses the parent's step
 * identity to find the PinnedStep in the workflow on top of the context. It then reads the
 * interaction items inside an InteractionItemHabitat scope, followed by the icon name and the
 * background color index. ToJson writes the same parts in the same order.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
    using System.Linq;
    using System.Threading.Tasks;
    using Framework.Serialization.Manual;
    using Framework.Serialization;
    using Model.UI;
    using Data;
    using Runtime.Data;
    using ElbeRix.Flow.Engine.Model;
    using UI;

    public class PinnedStepInstanceTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// ToJson writes this tag and FromJson asserts it, so both sides must change together.
        /// </summary>
        private const int VERSION = 1;
        private const string INTERACTION_ITEMS_PROPERTY_NAME = "i";
        private const string ICON_STRING_NAME_PROPERTY_NAME = "ic";
        private const string BACKGROUND_COLOR_INDEX_PROPERTY_NAME = "b";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // The parent block is read synchronously and yields the step identity, the instance
            // identity and the timestamp.
            var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));
            // The workflow must be pushed on the context before reading. The cast throws
            // InvalidCastException when the identity resolves to a step of another type.
            var pinnedStep = (PinnedStep)context.Peek<Model.Workflow>().FindWorkflowStep(container.StepIdentity);

            // we want to make sure the file for the pinned item we created only in this context, to not lead the app to believe
            // the data referenced by the pinned item is available long after the workflow instance that led to it was created in the system.
            var interactionHabitat = new InteractionItemHabitat(new FilingAssistant(context.Peek<ITreasurer>()), pinnedStep);
            var interactionItems = await context.WithScopeAsync(interactionHabitat, () => reader.ReadMany<InteractionItem>(INTERACTION_ITEMS_PROPERTY_NAME, context));

            var iconStringName = reader.ReadStringProperty(ICON_STRING_NAME_PROPERTY_NAME);
            // int.Parse throws FormatException on non-numeric text. ToJson writes the value with
            // int.ToString, so an index of 3 is stored as "3" and read back as 3.
            var backgroundColorIndex = int.Parse(reader.ReadStringProperty(BACKGROUND_COLOR_INDEX_PROPERTY_NAME));

            return new PinnedStepInstance(container, interactionItems, iconStringName, backgroundColorIndex, context, pinnedStep);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var stepInstance = (PinnedStepInstance)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(stepInstance, writer, context));
            await writer.WriteMany(INTERACTION_ITEMS_PROPERTY_NAME, stepInstance.InteractionItems.Cast<ITypeConvertable>(), context);
            writer.WriteStringProperty(ICON_STRING_NAME_PROPERTY_NAME, stepInstance.IconStringName);
            writer.WriteStringProperty(BACKGROUND_COLOR_INDEX_PROPERTY_NAME, stepInstance.BackgroundColorIndex.ToString());
        }
    }
}
