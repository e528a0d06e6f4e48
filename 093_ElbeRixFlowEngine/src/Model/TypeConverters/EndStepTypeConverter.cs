/*
 * Converts end steps to and from JSON under version tag 1, which FromJson asserts rather than
 * branching on. ToJson writes the return variable names, the linked variable mappings, the two
 * linked workflow identifiers as strings and then the inherited workflow-step fields. FromJson
 * reads the same keys back and passes everything to an EndStepContainer.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class EndStepTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string RETURN_VARIABLE_NAMES_NAME = "r";
        private const string LINKED_VARIABLE_MAPPINGS_NAME = "lm";
        private const string LINKED_WORKFLOW_VERSION_IDENTIFIER_NAME = "lv";
        private const string LINKED_WORKFLOW_IDENTIFIER_NAME = "li";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var returnVariableNames = reader.ReadStringArrayProperty(RETURN_VARIABLE_NAMES_NAME);
            var linkedVariableMappings = await reader.ReadManyKnown<VariableMapping>(LINKED_VARIABLE_MAPPINGS_NAME, context);
            // A missing mappings list stays null rather than becoming an empty collection, and the
            // container receives that null.
            var variableMappings =
                linkedVariableMappings != null ? new VariableMappingCollection(linkedVariableMappings) : null;
            // Guid.Parse throws if the property is absent or is not a GUID string. The value
            // written by Guid.ToString in ToJson parses back to the same identifier, so version
            // and workflow identifiers round-trip exactly.
            var linkedWorkflowVersionIdentity = Guid.Parse(reader.ReadStringProperty(LINKED_WORKFLOW_VERSION_IDENTIFIER_NAME));
            var linkedWorkflowIdentity = Guid.Parse(reader.ReadStringProperty(LINKED_WORKFLOW_IDENTIFIER_NAME));
            // The shared workflow-step fields are read last, in the same position ToJson writes
            // them.
            var workflowStepContainer =
                await reader.ReadParentAsync<WorkflowStepContainer>(() =>
                    new WorkflowStepAbstractConverter().FromJson(reader, context));

            return new EndStep(
                new EndStepContainer(
                    returnVariableNames,
                    variableMappings,
                    linkedWorkflowVersionIdentity,
                    linkedWorkflowIdentity,
                    workflowStepContainer),
                context
            );
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var endStep = (EndStep)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringArrayProperty(RETURN_VARIABLE_NAMES_NAME, endStep.ReturnVariableNames.ToArray());
            // Mappings go through the known-type list writer that ReadManyKnown in FromJson reads
            // back as VariableMapping items.
            await writer.WriteManyKnownAsync(LINKED_VARIABLE_MAPPINGS_NAME, endStep.LinkedVariableMappings, context);
            writer.WriteStringProperty(LINKED_WORKFLOW_VERSION_IDENTIFIER_NAME, endStep.LinkedWorkflowVersionIdentifier.ToString());
            writer.WriteStringProperty(LINKED_WORKFLOW_IDENTIFIER_NAME, endStep.LinkedWorkflowIdentifier.ToString());
            await writer.WriteParentAsync(() => new WorkflowStepAbstractConverter().ToJson(endStep, writer, context));
        }
    }
}
