/*
 * Converts a PopStep to and from JSON as its output record name and a string array of return
 * variable names, followed by the single-connection parent section. FromJson builds a
 * PopStepContainer from these and passes it with the context to the PopStep constructor.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class PopStepTypeConverter : IJsonTypeConverter
    {
        #region Private Constants

        private const int VERSION = 1;
        private const string OUTPUT_RECORD_NAME_NAME = "o";
        private const string RETURN_VARIABLE_NAMES_NAME = "r";

        #endregion

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            string outputRecordName = reader.ReadStringProperty(OUTPUT_RECORD_NAME_NAME);
            // Read back as an array, whatever collection PopStep exposes; a step saved with null
            // names comes back with an empty array rather than null.
            string[] returnVariableNames = reader.ReadStringArrayProperty(RETURN_VARIABLE_NAMES_NAME);

            SingleConnectionStepContainer stepContainer = await reader.ReadParentAsync(() => new SingleConnectionStepAbstractConverter().FromJson(reader, context));

            return new PopStep(new PopStepContainer(outputRecordName, returnVariableNames, stepContainer), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            PopStep popStep = (PopStep)canBeParsed;
            writer.WriteVersionTag(VERSION);

            writer.WriteStringProperty(OUTPUT_RECORD_NAME_NAME, popStep.OutputRecordName);
            // ?. and ?? replace a null collection with a zero-length array, so
            // WriteStringArrayProperty always receives an array.
            writer.WriteStringArrayProperty(RETURN_VARIABLE_NAMES_NAME, popStep.ReturnVariableNames?.ToArray() ?? new string[0]);

            await writer.WriteParentAsync(() => new SingleConnectionStepAbstractConverter().ToJson(popStep, writer, context));
        }
    }
}
