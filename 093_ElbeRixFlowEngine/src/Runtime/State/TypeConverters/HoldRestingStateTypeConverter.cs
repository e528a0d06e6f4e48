/*
 * Reads and writes a HoldRestingState as versioned JSON and hands the shared fields to
 * RestingStateConverter inside a parent section. FromJson needs a Workflow on the context and the
 * version tag 1. When a previous state was stored, it is passed to the constructor as the loaded
 * state itself, not as its storage wrapper.
 */
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.State.TypeConverters
{
    public class HoldRestingStateTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var workflow = context.Peek<Workflow>();
            reader.AssertVersionTag(VERSION);

            var c = await reader.ReadParentAsync(() =>
            {
                return new RestingStateConverter().FromJson(reader, context, workflow);
            });

            // When no previous state was stored, PreviousOrNull is null and the constructor
            // receives null.
            return new HoldRestingState(c.ExecutionIdentifier, c.Trinkets, c.Trail, c.PreviousOrNull?.Thing);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var restingState = (HoldRestingState)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteParentAsync(() =>
            {
                return new RestingStateConverter().ToJson(restingState, writer, context);
            });
        }
    }
}
