/*
 * Converts a split step to and from JSON. The object holds a version tag, the spawn list under s
 * and the continuation under c, followed by the base workflow step fields as a nested parent block
 * handled by WorkflowStepAbstractConverter. FromJson collects the parsed values and the base step
 * into a SplitStepContainer, then builds the SplitStep from it with the same PackingContext.
 * ToJson walks the other way, starting from the live step's connections.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    // Json data:
    // 		{
    // 			s: ["712655c9-bd15-4d84-9cee-c7163f1f1f36", "3288b37c-6de6-4be3-b8ce-72d02ecc3f13"],		// spawn connections
    // 			c: "25462b56-25cf-4900-a7a8-0fb3abf15f37"																// continuation connection
    // 			t1:
    // 			{
    // 				before-value for v1 irrelevant
    // 			}
    // 		}
    public class SplitStepTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string SPAWN_CONNECTIONS_NAME = "s";
        private const string CONTINUATION_CONNECTION_NAME = "c";


        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // Each entry must be a Guid string, or Guid.Parse throws FormatException and the whole
            // read fails. An empty array yields an empty id array.
            var spawnConnectionIds = reader.ReadStringArrayProperty(SPAWN_CONNECTIONS_NAME)
                .Select(Guid.Parse)
                .ToArray();
            // The continuation is kept as the raw string, not parsed, so a null written for a step
            // without a continuation passes straight into the container.
            var continuationConnectionId = reader.ReadStringProperty(CONTINUATION_CONNECTION_NAME);

            var baseStep = await reader.ReadParentAsync(()
                => new WorkflowStepAbstractConverter().FromJson(reader, context));

            var container = new SplitStepContainer(spawnConnectionIds, continuationConnectionId, baseStep);
            return new SplitStep(container, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var splitStep = (SplitStep)canBeParsed;

            writer.WriteVersionTag(VERSION);
            // Each spawn connection is stored by its target's identity, which gives the Guid
            // strings that FromJson parses back.
            writer.WriteStringArrayProperty(SPAWN_CONNECTIONS_NAME,
                splitStep.SpawnConnections
                    .Select(c => c.Target.Identity.ToString())
                    .ToArray());
            // Writes null when the step has no continuation connection.
            writer.WriteStringProperty(CONTINUATION_CONNECTION_NAME,
                splitStep.ContinuationConnectionOrNull?.Target.Identity.ToString());

            await writer.WriteParentAsync(()
                => new WorkflowStepAbstractConverter().ToJson(splitStep, writer, context));
        }
    }
}
