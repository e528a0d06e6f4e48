/*
 * Reads and writes a PickupRestingState as versioned JSON and leaves the shared fields to
 * RestingStateConverter inside a parent section. FromJson needs a Workflow on the context and the
 * version tag 1 before the shared fields are read.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.State.TypeConverters
{
    public class PickupRestingStateTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var workflow = context.Peek<Workflow>();
            reader.AssertVersionTag(VERSION);

            // The constructor receives the whole RestingStateContainer, not its fields one by one.
            return new PickupRestingState(
                await reader.ReadParentAsync(() =>
                {
                    return new RestingStateConverter().FromJson(reader, context, workflow);
                })
            );
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var restingState = (PickupRestingState)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteParentAsync(() =>
            {
                return new RestingStateConverter().ToJson(restingState, writer, context);
            });
        }
    }
}
