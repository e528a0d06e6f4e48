/*
 * Converts a Workflow to and from JSON. Writing always uses version 2: identity fields, lanes,
 * embedded workflows, public properties, languages, a type-space schema string and two user flags,
 * with all steps last. Reading chooses a layout by the stored version; version 1 data has no
 * flags, so they become false. In both versions the Workflow is built from a WorkflowContainer
 * first, and only then are the steps read, inside that workflow's scope and a queue on the
 * PackingContext.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class WorkflowTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 2;

        private const string IDENTITY_NAME = "i";
        private const string VERSION_NAME = "v";
        private const string LANES_NAME = "l";
        private const string MAIN_VERSION_NAME = "mv";
        private const string MAIN_IDENTITY_NAME = "mi";
        private const string WORKFLOW_NAME_NAME = "n";
        private const string EMBEDDED_WORKFLOWS_NAME = "e";
        private const string STEPS_NAME = "s";
        private const string PUBLIC_PROPERTIES_NAME = "p";
        private const string LANGUAGES_NAME = "la";
        private const string GLOBAL_TYPE_SPACE_NAME = "g";
        private const string PREVENT_GO_BACK_NAME = "pb";
        private const string PREVENT_TO_PAUSE_NAME = "tb";

        /// <summary>
        /// This method is not async: it returns the version-specific ValueTask directly, so an
        /// unknown version throws straight to the caller rather than through the returned task.
        /// </summary>
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();

            switch (version)
            {
                case 1:
                    return FromJsonV1(reader, context);
                case 2:
                    return FromJsonV2(reader, context);
                default:
                    throw new ProgrammerSanityException($"Unknown version {version}");
            }
        }

        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader,
                                                             PackingContext context)
        {
            // Reads the same keys ToJson writes, except that the version 1 layout has no "pb" and
            // "tb" entries.
            var identity = reader.ReadGuidProperty(IDENTITY_NAME);
            var version = reader.ReadGuidProperty(VERSION_NAME);
            var lanes = await reader.ReadManyKnown<Lane>(LANES_NAME, context);
            var mainVersion = reader.ReadGuidProperty(MAIN_VERSION_NAME);
            var mainIdentity = reader.ReadGuidProperty(MAIN_IDENTITY_NAME);
            var name = reader.ReadStringProperty(WORKFLOW_NAME_NAME);
            var embeddedWorkflows = await reader.ReadManyKnown<Workflow>(EMBEDDED_WORKFLOWS_NAME, context);
            var publicProperties = await reader.ReadManyKnown<PublicPropertyTemplate>(PUBLIC_PROPERTIES_NAME, context);
            var languages = reader.ReadStringArrayProperty(LANGUAGES_NAME);
            var globalTypeSpaceDefinition = reader.ReadStringProperty(GLOBAL_TYPE_SPACE_NAME);

            // In the two positions where FromJsonV2 passes the go-back and pause flags, false is
            // passed, because version 1 data does not carry them.
            var container = new WorkflowContainer(identity, version, lanes, mainVersion, mainIdentity, name,
                embeddedWorkflows, publicProperties, languages, globalTypeSpaceDefinition, false, false);

            // Lanes, embedded workflows and public properties have all been read by this point, so
            // the workflow is complete except for its steps.
            var workflow = new Workflow(container, context);

            // Steps are read inside the workflow's scope and their results are discarded here.
            // Each step must register itself with the scoped workflow, otherwise it would be lost.
            // Steps link their connections through the context's queue once all steps are read.
            await context.WithScopeAsync(workflow, () => context.WithQueueAsync(async () =>
            {
                await reader.ReadMany<WorkflowStep>(STEPS_NAME, context);
                return;
            }));

            // Returned only after the awaited step reading inside the scope has finished.
            return workflow;
        }

        private async ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader,
                                                            PackingContext context)
        {
            var identity = reader.ReadGuidProperty(IDENTITY_NAME);
            var version = reader.ReadGuidProperty(VERSION_NAME);
            var lanes = await reader.ReadManyKnown<Lane>(LANES_NAME, context);
            var mainVersion = reader.ReadGuidProperty(MAIN_VERSION_NAME);
            var mainIdentity = reader.ReadGuidProperty(MAIN_IDENTITY_NAME);
            var name = reader.ReadStringProperty(WORKFLOW_NAME_NAME);
            var embeddedWorkflows = await reader.ReadManyKnown<Workflow>(EMBEDDED_WORKFLOWS_NAME, context);
            var publicProperties = await reader.ReadManyKnown<PublicPropertyTemplate>(PUBLIC_PROPERTIES_NAME, context);
            var languages = reader.ReadStringArrayProperty(LANGUAGES_NAME);
            var globalTypeSpaceDefinition = reader.ReadStringProperty(GLOBAL_TYPE_SPACE_NAME);
            // These two flags exist only in the version 2 layout, which ToJson always writes.
            var preventUserGoBack = reader.ReadBoolProperty(PREVENT_GO_BACK_NAME);
            var preventUserToPause = reader.ReadBoolProperty(PREVENT_TO_PAUSE_NAME);

            var container = new WorkflowContainer(identity, version, lanes, mainVersion, mainIdentity, name,
                embeddedWorkflows, publicProperties, languages, globalTypeSpaceDefinition, 
                preventUserGoBack, preventUserToPause);

            var workflow = new Workflow(container, context);

            // Steps link their connections through the context's queue once all steps are read.
            await context.WithScopeAsync(workflow, () => context.WithQueueAsync(async () =>
            {
                // Here too the step list that ReadMany returns is ignored; the workflow in scope
                // is what ends up holding the steps.
                await reader.ReadMany<WorkflowStep>(STEPS_NAME, context);
                return;
            }));

            return workflow;
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var workflow = (Workflow)canBeParsed;

            // Always writes version 2, so version 1 data that is saved again is stored in the
            // newer layout, with both flags.
            writer.WriteVersionTag(VERSION);
            writer.WriteGuidProperty(IDENTITY_NAME, workflow.Identity);
            writer.WriteGuidProperty(VERSION_NAME, workflow.Version);
            await writer.WriteManyKnownAsync(LANES_NAME, workflow.Lanes, context);
            writer.WriteGuidProperty(MAIN_VERSION_NAME, workflow.MainVersion);
            writer.WriteGuidProperty(MAIN_IDENTITY_NAME, workflow.MainIdentity);
            writer.WriteStringProperty(WORKFLOW_NAME_NAME, workflow.WorkflowName);
            await writer.WriteManyKnownAsync(EMBEDDED_WORKFLOWS_NAME, workflow.EmbeddedWorkflows, context);
            await writer.WriteManyKnownAsync(PUBLIC_PROPERTIES_NAME, workflow.PublicProperties, context);
            // Because of the null-conditional operator, a null Languages collection is written as
            // a null array, not as an empty one.
            writer.WriteStringArrayProperty(LANGUAGES_NAME, workflow.Languages?.ToArray());
            // A null GlobalTypeSpace is stored as an empty string. Otherwise the schema string
            // from VariableSchema.Create is stored, and FromJson reads it back as
            // globalTypeSpaceDefinition. Cast throws during enumeration if an entry is not a
            // WorkflowVariable.
            writer.WriteStringProperty(GLOBAL_TYPE_SPACE_NAME,
                (workflow.GlobalTypeSpace != null)
                    ? Flow.Engine.Scripting.VariableSchema.Create(workflow.GlobalTypeSpace.Cast<Flow.Engine.Model.Variables.WorkflowVariable>())
                    : string.Empty);
            writer.WriteBoolProperty(PREVENT_GO_BACK_NAME, workflow.PreventUserGoBack);
            writer.WriteBoolProperty(PREVENT_TO_PAUSE_NAME, workflow.PreventUserToPause);

            // Steps are written last, after all workflow-level data, which matches the read side,
            // where the workflow is built before its steps. Cast throws during enumeration if a
            // step is not ITypeConvertable.
            await writer.WriteMany(STEPS_NAME, workflow.AllSteps.Cast<ITypeConvertable>(), context);
        }
    }
}
