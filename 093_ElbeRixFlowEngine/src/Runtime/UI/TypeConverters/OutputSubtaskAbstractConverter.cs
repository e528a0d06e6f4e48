/*
 * Reads and writes the output-specific part of a sub task, returning an OutputSubTaskContainer and
 * leaving the wrapping into an item to its caller. Templates go through the known-object helpers,
 * pills go as a string array, and the workflow output variables go as one schema string. The
 * shared sub task fields follow in a nested parent block handled by SubTaskAbstractConverter.
 * FromJson reads each property in the same order ToJson writes it.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class OutputSubtaskAbstractConverter
    {
        /// <summary>
        /// Only this one version is accepted, because AssertVersionTag is used rather than a
        /// version switch.
        /// </summary>
        private const int VERSION = 1;

        private const string PILL_TEMPLATES_PROPERTY_NAME = "pt";
        private const string PILLS_PROPERTY_NAME = "p";
        private const string WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME = "w";
        private const string OUTPUT_VARIABLE_NAME_PROPERTY_NAME = "o";
        private const string BLURB_TEMPLATES_PROPERTY_NAME = "b";
        private const string FINISHED_SUB_TASK_TEXT_PROPERTY_NAME = "f";
        private const string NEW_TEXT_PROPERTY_NAME = "n";

        public async ValueTask<OutputSubTaskContainer> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var pillTemplates = await reader.ReadManyKnown<TemplateString>(PILL_TEMPLATES_PROPERTY_NAME, context);
            var pills = reader.ReadStringArrayProperty(PILLS_PROPERTY_NAME);
            // The variables travel as a single string. VariableSchema.Create flattens them on
            // write, and VariableSchema.Parse rebuilds the schema here before it is wrapped in a
            // new WorkflowVariableCollection.
            var workflowOutputVariables = new WorkflowVariableCollection(VariableSchema.Parse(reader.ReadStringProperty(WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME)));
            var outputVariableName = reader.ReadStringProperty(OUTPUT_VARIABLE_NAME_PROPERTY_NAME);
            var blurbTemplates = await reader.ReadManyKnown<BlurbTemplate>(BLURB_TEMPLATES_PROPERTY_NAME, context);
            var finishedSubTaskText = await reader.ReadKnownObject<TemplateString>(FINISHED_SUB_TASK_TEXT_PROPERTY_NAME, context);
            var newText = reader.ReadStringProperty(NEW_TEXT_PROPERTY_NAME);
            // The SubTaskContainer with the common sub task fields is read last, inside its own
            // parent block, mirroring WriteParentAsync in ToJson.
            var subTaskContainer = await reader.ReadParentAsync(() => new SubTaskAbstractConverter().FromJson(reader, context));
            return new OutputSubTaskContainer(pillTemplates, pills, workflowOutputVariables, outputVariableName, blurbTemplates, finishedSubTaskText, newText, subTaskContainer);
        }

        public async ValueTask ToJson(OutputSubTask subTask, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            await writer.WriteManyKnownAsync(PILL_TEMPLATES_PROPERTY_NAME, subTask.PillTemplates, context);
            // Pills are copied to an array because the writer takes a string array.
            writer.WriteStringArrayProperty(PILLS_PROPERTY_NAME, subTask.Pills.ToArray());
            writer.WriteStringProperty(WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME, VariableSchema.Create(subTask.WorkflowOutputVariables));
            writer.WriteStringProperty(OUTPUT_VARIABLE_NAME_PROPERTY_NAME, subTask.OutputVariableName);
            await writer.WriteManyKnownAsync(BLURB_TEMPLATES_PROPERTY_NAME, subTask.BlurbTemplates, context);
            await writer.WriteKnownObjectAsync(FINISHED_SUB_TASK_TEXT_PROPERTY_NAME, subTask.FinishedSubTaskTextTemplate, context);
            writer.WriteStringProperty(NEW_TEXT_PROPERTY_NAME, subTask.NewText);
            await writer.WriteParentAsync(() => new SubTaskAbstractConverter().ToJson(subTask, writer, context));
        }
    }
}
