/*
 * Reads and writes a UserStepRestingState as versioned JSON and leaves the shared fields to
 * RestingStateConverter inside a parent section. FromJson needs a Workflow on the context and the
 * version tag 1.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.State.TypeConverters
{
    public class UserStepRestingStateTypeConverter : IJsonTypeConverter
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

            // Unlike the hold converter, this passes the Storable wrapper of the previous state
            // itself, which may be null, rather than the loaded state.
            return new UserStepRestingState(c.ExecutionIdentifier, c.Trinkets, c.Trail, c.PreviousOrNull);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var userStepRestingState = (UserStepRestingState)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteParentAsync(() =>
            {
                return new RestingStateConverter().ToJson(userStepRestingState, writer, context);
            });
        }
    }
}
