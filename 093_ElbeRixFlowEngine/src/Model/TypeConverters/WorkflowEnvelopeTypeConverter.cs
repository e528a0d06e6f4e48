/*
 * Converts a WorkflowEnvelope to and from JSON as a version tag, then the workflow under "w" and
 * its metadata under "m". Both parts go through the known-object read and write calls, so their
 * own converters do the detailed work, and FromJson reads them in the order ToJson writes them.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class WorkflowEnvelopeTypeConverter : IJsonTypeConverter
    {
        private const string WORKFLOW_NAME = "w";
        private const string METADATA_NAME = "m";
        private const int VERSION = 1;

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader,
                                                          PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            var workflow = await reader.ReadKnownObject<Workflow>(WORKFLOW_NAME, context);
            var metadata = await reader.ReadKnownObject<WorkflowMetadata>(METADATA_NAME, context);

            return new WorkflowEnvelope(workflow, metadata);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException if the object passed is not a WorkflowEnvelope.
            var workFlowEnvelope = (WorkflowEnvelope)canBeParsed;

            writer.WriteVersionTag(VERSION);

            await writer.WriteKnownObjectAsync(WORKFLOW_NAME, workFlowEnvelope.Workflow, context);
            await writer.WriteKnownObjectAsync(METADATA_NAME, workFlowEnvelope.Metadata, context);
        }
    }
}
