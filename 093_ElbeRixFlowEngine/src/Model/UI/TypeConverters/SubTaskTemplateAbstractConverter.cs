/*
 * Reads and writes the fields that sub-task templates share: a version 1 tag, the localized text,
 * the workflow version id, the icon string and the start variable mappings. It returns a
 * SubTaskTemplateContainer for the concrete converter to pass on. The concrete converter calls it
 * inside its parent section, as VerbSubTaskTemplateTypeConverter does.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class SubTaskTemplateAbstractConverter
    {
        const int VERSION = 1;
        const string TEXT_PROPERTY_NAME = "t";
        const string WORKFLOW_VERSION_PROPERTY_NAME = "v";
        const string ICON_STRING_PROPERTY_NAME = "i";
        const string START_VARIABLE_MAPPINGS_PROPERTY_NAME = "s";

        public async ValueTask<SubTaskTemplateContainer> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var text = await reader.ReadKnownObject<LocalizedTemplateString>(TEXT_PROPERTY_NAME, context);
            // The workflow version is a Guid, not a number, and is stored under "v".
            var version = reader.ReadGuidProperty(WORKFLOW_VERSION_PROPERTY_NAME);
            var iconString = reader.ReadStringProperty(ICON_STRING_PROPERTY_NAME);
            var startVariableMappings = await reader.ReadManyKnown<VariableMapping>(START_VARIABLE_MAPPINGS_PROPERTY_NAME, context);
            // The mappings read from "s" are wrapped in a VariableMappingCollection before they go
            // into the container.
            return new SubTaskTemplateContainer(text, version, iconString, new VariableMappingCollection(startVariableMappings));
        }

        public async ValueTask ToJson(SubTaskTemplate subTaskTemplate, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(TEXT_PROPERTY_NAME, subTaskTemplate.Text, context);
            writer.WriteGuidProperty(WORKFLOW_VERSION_PROPERTY_NAME, subTaskTemplate.WorkflowVersion);
            writer.WriteStringProperty(ICON_STRING_PROPERTY_NAME, subTaskTemplate.IconString);
            // Written last, the same position from which FromJson reads it.
            await writer.WriteManyKnownAsync(START_VARIABLE_MAPPINGS_PROPERTY_NAME, subTaskTemplate.StartVariableMappings, context);
        }
    }
}
