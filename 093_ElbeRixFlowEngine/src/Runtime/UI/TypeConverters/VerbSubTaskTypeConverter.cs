/*
 * Converts a VerbSubTask to and from JSON. It covers the pill templates, pills, workflow output
 * variables stored as schema text, the output variable name, two flags and the result
 * RecordTrinket values, followed by the sub-task parent part handled by SubTaskAbstractConverter.
 * FromJson reads the properties in the order ToJson writes them and passes them, with the parent
 * container, to a VerbSubTaskContainer, from which the VerbSubTask is built. Each asynchronous
 * read or write is awaited before the next starts, so the properties keep that fixed sequence.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    using System.Linq;
    using System.Threading.Tasks;
    using ElbeRix.Flow.Engine.Model.Variables;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
    using ElbeRix.Flow.Engine.Scripting;
    using ElbeRix.Flow.Engine.Text;
    using ElbeRix.Framework.Serialization;
    using ElbeRix.Framework.Serialization.Manual;
    using ElbeRix.Framework.Util;

    public class VerbSubTaskTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string PILL_TEMPLATES_PROPERTY_NAME = "pt";
        private const string PILLS_PROPERTY_NAME = "p";
        private const string WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME = "w";
        private const string OUTPUT_VARIABLE_NAME_PROPERTY_NAME = "o";
        private const string ALLOW_MULTIPLE_INVOKES_PROPERTY_NAME = "m";
        private const string INVOKED_PROPERTY_NAME = "i";
        private const string RESULT_TRINKETS_PROPERTY_NAME = "r";

        public async ValueTask<ITypeConvertable> FromJson(
            IJsonReader reader,
            PackingContext context)
        {
            // Only one format exists, so the tag is checked against VERSION rather than dispatched
            // per version as in TimePickerItemTypeConverter.
            reader.AssertVersionTag(VERSION);
            var pillTemplates = await reader.ReadManyKnown<TemplateString>(PILL_TEMPLATES_PROPERTY_NAME, context);
            var pills = reader.ReadStringArrayProperty(PILLS_PROPERTY_NAME);
            // The variables travel as one string. ToJson turns the collection into schema text
            // with VariableSchema.Create, and this line parses that text back and wraps it in a
            // new WorkflowVariableCollection.
            var workflowOutputVariables = new WorkflowVariableCollection(
                VariableSchema.Parse(reader.ReadStringProperty(WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME)));
            var outputVariableName = reader.ReadStringProperty(OUTPUT_VARIABLE_NAME_PROPERTY_NAME);
            var allowMultipleInvokes = reader.ReadBoolProperty(ALLOW_MULTIPLE_INVOKES_PROPERTY_NAME);
            var invoked = reader.ReadBoolProperty(INVOKED_PROPERTY_NAME);
            var resultTrinkets = await reader.ReadManyKnown<RecordTrinket>(RESULT_TRINKETS_PROPERTY_NAME, context);

            // The parent part is read last, after the result trinkets, just as ToJson writes it.
            var subTaskContainer = await reader.ReadParentAsync(() => new SubTaskAbstractConverter().FromJson(reader, context));

            return new VerbSubTask(new VerbSubTaskContainer(
                pillTemplates,
                pills,
                workflowOutputVariables,
                outputVariableName,
                allowMultipleInvokes,
                invoked,
                resultTrinkets,
                subTaskContainer), context);
        }

        public async ValueTask ToJson(
            ITypeConvertable canBeParsed,
            IJsonWriter writer,
            PackingContext context)
        {
            // The cast throws InvalidCastException for anything other than a VerbSubTask.
            var verbSubTask = (VerbSubTask)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteManyKnownAsync(PILL_TEMPLATES_PROPERTY_NAME, verbSubTask.PillTemplates, context);
            // ToArray copies the pills sequence into the array the writer takes, and a null Pills
            // throws ArgumentNullException here.
            writer.WriteStringArrayProperty(PILLS_PROPERTY_NAME, verbSubTask.Pills.ToArray());
            writer.WriteStringProperty(WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME, VariableSchema.Create(verbSubTask.WorkflowOutputVariables));
            writer.WriteStringProperty(OUTPUT_VARIABLE_NAME_PROPERTY_NAME, verbSubTask.OutputVariableName);
            writer.WriteBoolProperty(ALLOW_MULTIPLE_INVOKES_PROPERTY_NAME, verbSubTask.AllowMultipleInvokes);
            writer.WriteBoolProperty(INVOKED_PROPERTY_NAME, verbSubTask.Invoked);
            await writer.WriteManyKnownAsync(RESULT_TRINKETS_PROPERTY_NAME, verbSubTask.ResultTrinkets, context);
            // The parent part is written last, which matches the point where FromJson reads it.
            await writer.WriteParentAsync(() => new SubTaskAbstractConverter().ToJson(verbSubTask, writer, context));
        }
    }
}
