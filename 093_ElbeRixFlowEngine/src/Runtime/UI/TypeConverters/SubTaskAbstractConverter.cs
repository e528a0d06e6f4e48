/*
 * Reads and writes the fields shared by sub tasks: the workflow version and identity guids, the
 * icon string, the text, the ids of executions it has started and its start variable mappings. It
 * is not a registered type converter. The output sub task converter calls it inside its own parent
 * block, and FromJson returns a SubTaskContainer for that caller to build from. Version 1 is the
 * only one accepted.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class SubTaskAbstractConverter
    {
        private const int VERSION = 1;

        private const String WORKFLOW_VERSION_PROPERTY_NAME = "w";
        private const String ICON_STRING_PROPERTY_NAME = "s";
        private const String IDENTITY_PROPERTY_NAME = "i";
        private const String TEXT_PROPERTY_NAME = "t";
        private const String START_VARIABLE_MAPPINGS_PROPERTY_NAME = "m";
        private const String STARTED_EXECUTION_IDENTITIES_PROPERTY_NAME = "e";

        public async ValueTask<SubTaskContainer> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var workflowVersion = reader.ReadGuidProperty(WORKFLOW_VERSION_PROPERTY_NAME);
            var iconString = reader.ReadStringProperty(ICON_STRING_PROPERTY_NAME);
            var identity = reader.ReadGuidProperty(IDENTITY_PROPERTY_NAME);
            var text = reader.ReadStringProperty(TEXT_PROPERTY_NAME);
            // Execution ids are stored as strings. Select(Guid.Parse) is lazy, so each id is
            // parsed, and a malformed one throws, only when the sequence is enumerated.
            var startedExecutionIds = reader.ReadStringArrayProperty(STARTED_EXECUTION_IDENTITIES_PROPERTY_NAME).Select(Guid.Parse);
            // Mappings are read after the execution ids, the same order ToJson writes them, and
            // are wrapped in a new VariableMappingCollection.
            var variableMappings = await reader.ReadManyKnown<VariableMapping>(START_VARIABLE_MAPPINGS_PROPERTY_NAME, context);
            return new SubTaskContainer(workflowVersion, iconString, identity, text, startedExecutionIds, new VariableMappingCollection(variableMappings));
        }

        public async ValueTask ToJson(SubTask subTask, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            writer.WriteGuidProperty(WORKFLOW_VERSION_PROPERTY_NAME, subTask.WorkflowVersion);
            writer.WriteStringProperty(ICON_STRING_PROPERTY_NAME, subTask.IconString);
            writer.WriteGuidProperty(IDENTITY_PROPERTY_NAME, subTask.Identity);
            writer.WriteStringProperty(TEXT_PROPERTY_NAME, subTask.Text);
            // Guid.ToString() gives the hyphenated form, which Guid.Parse reads back on load.
            writer.WriteStringArrayProperty(STARTED_EXECUTION_IDENTITIES_PROPERTY_NAME, subTask.StartedExecutionIds.Select(g => g.ToString()).ToArray());
            await writer.WriteManyKnownAsync(START_VARIABLE_MAPPINGS_PROPERTY_NAME, subTask.StartVariableMappings, context);
        }
    }
}
