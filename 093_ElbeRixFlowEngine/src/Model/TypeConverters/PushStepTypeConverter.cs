/*
 * Converts a PushStep to and from JSON as a list of start variable mappings, followed by the
 * single-connection parent section. The mappings go through the WriteManyKnownAsync and
 * ReadManyKnown pair. On reading, they are wrapped in a new VariableMappingCollection inside a
 * PushStepContainer.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class PushStepTypeConverter : IJsonTypeConverter
    {
        #region Private Constants

        private const int VERSION = 1;
        private const string START_VARIABLE_MAPPINGS = "s";

        #endregion

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // ReadManyKnown is given the element type VariableMapping, matching the writer side,
            // which passes only VariableMapping elements.
            VariableMappingCollection startVariableMappings = new VariableMappingCollection(await reader.ReadManyKnown<VariableMapping>(START_VARIABLE_MAPPINGS, context));
            SingleConnectionStepContainer stepContainer = await reader.ReadParentAsync(() => new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            return new PushStep(new PushStepContainer(startVariableMappings, stepContainer), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            PushStep pushStep = (PushStep)canBeParsed;
            writer.WriteVersionTag(VERSION);

            // OfType keeps only entries that are VariableMapping instances, dropping nulls and
            // other types, and a null collection becomes an empty array. For example, three
            // mappings and one null write three entries.
            VariableMapping[] variableMappings = pushStep.StartVariableMappings?.OfType<VariableMapping>().ToArray() ?? new VariableMapping[0];
            await writer.WriteManyKnownAsync(START_VARIABLE_MAPPINGS, variableMappings, context);

            await writer.WriteParentAsync(() => new SingleConnectionStepAbstractConverter().ToJson(pushStep, writer, context));
        }
    }
}
