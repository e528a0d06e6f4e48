/*
 * Serializes a JoinedWorkflowExecution as a version tag followed by its trinkets packed into a
 * TrinketDictionary, and reads them back in the same order.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.TypeConverters
{
    /// <summary>
    /// Dumb class to serialize joined workflow executions
    /// </summary>
    public class JoinedWorkflowExecutionTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string TRINKETS_NAME = "t";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // The version check runs first because ToJson writes the tag before the trinkets; keep
            // both orders matched when adding properties.
            reader.AssertVersionTag(VERSION);
            return new JoinedWorkflowExecution(await reader.ReadKnownObject<TrinketDictionary>(TRINKETS_NAME, context));
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var t = (JoinedWorkflowExecution)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(TRINKETS_NAME, await TrinketDictionary.Create(t.Trinkets), context);
        }
    }
}
