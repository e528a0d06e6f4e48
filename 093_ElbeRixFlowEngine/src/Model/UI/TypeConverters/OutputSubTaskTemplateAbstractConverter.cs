/*
 * Serializes the shared part of sub-task templates that produce output, and is called by other
 * converters for their parent section. FromJson reads the output variable name, a variable schema
 * string, lists of pills and post blurbs, and two text templates. It then reads the nested parent
 * section through SubTaskTemplateAbstractConverter and returns an OutputSubTaskTemplateContainer.
 * ToJson writes the same items in the same order. The workflow output variables are stored only as
 * a schema string, produced by VariableSchema.Create and read back through VariableSchema.Parse.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class OutputSubTaskTemplateAbstractConverter
    {
        const int VERSION = 1;
        const string OUTPUT_VARIABLE_NAME_PROPERTY_NAME = "o";
        const string WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME = "w";
        const string PILLS_PROPERTY_NAME = "p";
        const string POST_BLURBS_PROPERTY_NAME = "b";
        const string NEW_TEXT_TEMPLATE_PROPERTY_NAME = "n";
        const string FINISHED_SUB_TASK_TEXT_TEMPLATE_PROPERTY_NAME = "f";

        internal async ValueTask<OutputSubTaskTemplateContainer> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // The output variable name is read as a plain string and passed to the container
            // unchanged.
            var outputVariableName = reader.ReadStringProperty(OUTPUT_VARIABLE_NAME_PROPERTY_NAME);

            // Only the schema is stored for the workflow output variables. On read, a new
            // WorkflowVariableCollection is built from the parsed schema.
            var schema = VariableSchema.Parse(reader.ReadStringProperty(WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME));
            var workflowOutputVariables = new WorkflowVariableCollection(schema);
            // Pills and blurbs are lists of known objects, read with ReadManyKnown and written
            // with WriteManyKnownAsync.
            var pills = await reader.ReadManyKnown<LocalizedTemplateString>(PILLS_PROPERTY_NAME, context);
            var blurbs = await reader.ReadManyKnown<SubTaskItemBlurbTemplate>(POST_BLURBS_PROPERTY_NAME, context);
            var newTextTemplate = await reader.ReadKnownObject<LocalizedTemplateString>(NEW_TEXT_TEMPLATE_PROPERTY_NAME, context);
            var finishedSubTaskTextTemplate = await reader.ReadKnownObject<LocalizedTemplateString>(FINISHED_SUB_TASK_TEXT_TEMPLATE_PROPERTY_NAME, context);

            // The sub-task parent section comes after all of this layer's fields, which matches
            // the final WriteParentAsync call in ToJson.
            var baseTemplate = await reader.ReadParentAsync(()
                => (new SubTaskTemplateAbstractConverter()).FromJson(reader, context));
#pragma warning disable CS0618 // Type or member is obsolete.
            return new OutputSubTaskTemplateContainer(outputVariableName, workflowOutputVariables, pills, blurbs, newTextTemplate, finishedSubTaskTextTemplate, baseTemplate);
#pragma warning restore CS0618 // Type or member is obsolete.
        }

        internal async ValueTask ToJson(OutputSubTaskTemplate subTaskTemplate, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);

            // Custom part
            writer.WriteStringProperty(OUTPUT_VARIABLE_NAME_PROPERTY_NAME, subTaskTemplate.OutputVariableName);
            // Create turns the variable collection into the schema string that Parse reads back in
            // FromJson.
            writer.WriteStringProperty(WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME, VariableSchema.Create(subTaskTemplate.WorkflowOutputVariables));
            await writer.WriteManyKnownAsync<LocalizedTemplateString>(PILLS_PROPERTY_NAME, subTaskTemplate.Pills, context);
            await writer.WriteManyKnownAsync<SubTaskItemBlurbTemplate>(POST_BLURBS_PROPERTY_NAME, subTaskTemplate.PostBlurbTemplates, context);
            await writer.WriteKnownObjectAsync(NEW_TEXT_TEMPLATE_PROPERTY_NAME, subTaskTemplate.NewTextTemplate, context);
            await writer.WriteKnownObjectAsync(FINISHED_SUB_TASK_TEXT_TEMPLATE_PROPERTY_NAME, subTaskTemplate.FinishedSubTaskTextTemplate, context);
            // The parent section is written last, and the same template object is passed to the
            // sub-task converter.
            await writer.WriteParentAsync(() => (new SubTaskTemplateAbstractConverter()).ToJson(subTaskTemplate, writer, context));
        }
    }
}
