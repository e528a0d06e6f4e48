/*
 * Converts user step instances to and from JSON. After the version tag and the shared parent
 * block, FromJson finds the UserStep in the workflow on top of the context. It reads the
 * interaction items inside an InteractionItemHabitat scope built from the context's ITreasurer,
 * then the exits, the selected exit index and the souvenir. ToJson writes the same parts and
 * stores the selected exit as its index, or as -1 when no exit is selected.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
    using System.Linq;
    using System.Threading.Tasks;
    using Framework.Serialization.Manual;
    using Framework.Serialization;
    using ElbeRix.Flow.Engine.Model;
    using ElbeRix.Flow.Engine.Model.UI;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using UI;

    public class UserStepInstanceTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string EXIT_INDEX_PROPERTY_NAME = "e";
        private const string INTERACTION_ITEMS_PROPERTY_NAME = "i";
        private const string EXITS_PROPERTY_NAME = "ex";
        private const string SOUVENIR_PROPERTY_NAME = "ex";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));
            var userStep = ((UserStep)(context.Peek<Model.Workflow>().FindWorkflowStep(container.StepIdentity)));

            // The habitat is scoped to the interaction item reads only and is not in effect while
            // the exits or the souvenir are read.
            var interactionItemHabitat = new InteractionItemHabitat(new FilingAssistant(context.Peek<ITreasurer>()), userStep);
            var interactionItems = await context.WithScopeAsync(interactionItemHabitat, () => reader.ReadMany<InteractionItem>(INTERACTION_ITEMS_PROPERTY_NAME, context));
            var exits = (await reader.ReadManyKnown<UserStepExit>(EXITS_PROPERTY_NAME, context)).ToList();
            // When every exit has index -1, the exits get sequential indexes by list position, so
            // three such exits become 0, 1 and 2. An empty list satisfies All, and the loop then
            // does nothing. A mix of -1 and other indexes is left as read.
            if (exits.All(e => e.Index == -1))
            {
                var index = 0;
                foreach(var exit in exits)
                {
                    exit.Index = index++;
                }
            }

            // int.Parse throws FormatException on non-numeric text. The value "-1", which ToJson
            // writes when no exit was selected, is read back as -1.
            var exitIndex = int.Parse(reader.ReadStringProperty(EXIT_INDEX_PROPERTY_NAME));
            var souvenir = await reader.ReadKnownObject<UserStepSouvenir>(SOUVENIR_PROPERTY_NAME, context);

            return new UserStepInstance(container, userStep, interactionItems, exits, souvenir, exitIndex, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var stepInstance = (UserStepInstance)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(stepInstance, writer, context));
            await writer.WriteMany(INTERACTION_ITEMS_PROPERTY_NAME, stepInstance.InteractionItems.Cast<ITypeConvertable>(), context);
            await writer.WriteManyKnownAsync(EXITS_PROPERTY_NAME, stepInstance.Exits, context);
            writer.WriteStringProperty(EXIT_INDEX_PROPERTY_NAME, stepInstance.SelectedExitOrNull == null ? "-1" : stepInstance.SelectedExitOrNull.Index.ToString());
            await writer.WriteKnownObjectAsync(SOUVENIR_PROPERTY_NAME, stepInstance.Souvenir, context);
        }
    }
}
