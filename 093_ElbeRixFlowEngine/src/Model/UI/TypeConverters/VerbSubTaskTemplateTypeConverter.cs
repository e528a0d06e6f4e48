/*
 * Converts a verb sub-task template to and from JSON under a version 1 tag. It writes whether
 * multiple invokes are allowed, the output variable name, the workflow output variables as a
 * schema string and the localized pills. A parent section then holds the shared sub-task fields
 * from SubTaskTemplateAbstractConverter. FromJson combines these in a VerbSubTaskTemplateContainer
 * and passes the packing context to the template.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class VerbSubTaskTemplateTypeConverter : IJsonTypeConverter
    {
        const int VERSION = 1;
        const string ALLOW_MULTIPLE_INVOKES_PROPERTY_NAME = "m";
        const string OUTPUT_VARIABLE_NAME_PROPERTY_NAME = "o";
        const string WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME = "w";
        const string PILLS_PROPERTY_NAME = "p";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var allowMultipleInvokes = reader.ReadBoolProperty(ALLOW_MULTIPLE_INVOKES_PROPERTY_NAME);
            var outputVariableName = reader.ReadStringProperty(OUTPUT_VARIABLE_NAME_PROPERTY_NAME);
            // The output variables are not stored as a nested object. ToJson turns them into one
            // string with VariableSchema.Create, and this line parses that string back with
            // VariableSchema.Parse before wrapping the result in a WorkflowVariableCollection.
            var workflowOutputVariables = new WorkflowVariableCollection(VariableSchema.Parse(reader.ReadStringProperty(WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME)));
            // Pills are a list of localized templates read with ReadManyKnown, the counterpart of
            // WriteManyKnownAsync in ToJson.
            var pills = await reader.ReadManyKnown<LocalizedTemplateString>(PILLS_PROPERTY_NAME, context);
            var parent = await reader.ReadParentAsync<SubTaskTemplateContainer>(async () =>
            {
                var converter = new SubTaskTemplateAbstractConverter();
                return await converter.FromJson(reader, context);
            });
            return new VerbSubTaskTemplate(new VerbSubTaskTemplateContainer(allowMultipleInvokes, outputVariableName,
                workflowOutputVariables, pills, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var verbSubTaskTemplate = (VerbSubTaskTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteBoolProperty(ALLOW_MULTIPLE_INVOKES_PROPERTY_NAME, verbSubTaskTemplate.AllowMultipleInvokes);
            writer.WriteStringProperty(OUTPUT_VARIABLE_NAME_PROPERTY_NAME, verbSubTaskTemplate.OutputVariableName);
            writer.WriteStringProperty(WORKFLOW_OUTPUT_VARIABLES_PROPERTY_NAME, VariableSchema.Create(verbSubTaskTemplate.WorkflowOutputVariables));
            await writer.WriteManyKnownAsync(PILLS_PROPERTY_NAME, verbSubTaskTemplate.Pills, context);
            await writer.WriteParentAsync(async () =>
            {
                var converter = new SubTaskTemplateAbstractConverter();
                // The verb template itself is passed, so the shared converter writes its text,
                // workflow version, icon and start mappings.
                await converter.ToJson(verbSubTaskTemplate, writer, context);
            });
        }
    }
}
