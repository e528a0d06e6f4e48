/*
 * Converts a PickupStep, which has no fields of its own here. The JSON holds only this converter's
 * version tag followed by the parent section written by SingleConnectionStepAbstractConverter, and
 * FromJson wraps the container it reads back into a PickupStepContainer.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class PickupStepTypeConverter : IJsonTypeConverter
    {
        #region Private Constants

        private const int VERSION = 1;

        #endregion

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            SingleConnectionStepContainer stepContainer = await reader.ReadParentAsync(() => new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            return new PickupStep(new PickupStepContainer(stepContainer), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            PickupStep pickupStep = (PickupStep)canBeParsed;
            // The tag is written even though no own properties follow, so FromJson's
            // AssertVersionTag finds it before the parent section.
            writer.WriteVersionTag(VERSION);

            await writer.WriteParentAsync(() => new SingleConnectionStepAbstractConverter().ToJson(pickupStep, writer, context));
        }
    }
}
