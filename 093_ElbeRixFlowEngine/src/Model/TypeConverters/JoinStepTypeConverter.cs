/*
 * Converts join steps to and from JSON. A join step has no fields of its own, so only version tag
 * 1 is written and asserted, and everything else is delegated to
 * SingleConnectionStepAbstractConverter.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class JoinStepTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            // The parent read yields the single-connection container that JoinStepContainer wraps,
            // so the whole step state lives in the parent section.
            var singleConnectionStepContainer =
                await reader.ReadParentAsync<SingleConnectionStepContainer>(() =>
                    new SingleConnectionStepAbstractConverter().FromJson(reader, context));

            return new JoinStep(
                new JoinStepContainer(singleConnectionStepContainer),
                context
            );
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var joinStep = (JoinStep)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteParentAsync(() =>
                new SingleConnectionStepAbstractConverter().ToJson(joinStep, writer, context));
        }
    }
}
