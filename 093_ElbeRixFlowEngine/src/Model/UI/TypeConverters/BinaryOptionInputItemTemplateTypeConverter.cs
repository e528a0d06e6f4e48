/*
 * Reads and writes a binary-option input item template as versioned JSON. The fields it shares
 * with every input interaction item go to InputInteractionItemTemplateAbstractConverter, and this
 * converter handles its own six fields. FromJson and ToJson walk the same fixed sequence: version
 * tag, parent block, the two option values, the refusal flag, the default value and the two option
 * texts. Change the two methods together.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class BinaryOptionInputItemTemplateTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Written as the version tag and asserted on read; the field sequence in both methods
        /// belongs to this version number.
        /// </summary>
        private const int VERSION = 1;

        private const string OPTION_ONE_VALUE = "o1v";
        private const string OPTION_TWO_VALUE = "o2v";
        private const string REFUSE_OPTION_ONE = "ro1";
        private const string DEFAULT_VALUE = "dv";
        private const string OPTION_ONE_TEXT = "o1t";
        private const string OPTION_TWO_TEXT = "o2t";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
			// The parent block is read first, matching the order in which ToJson writes it.
			InputInteractionItemTemplateContainer parent = await reader.ReadParentAsync(() => new InputInteractionItemTemplateAbstractConverter().FromJson(reader, context));
            TemplateString optionOneValue = await reader.ReadKnownObject<TemplateString>(OPTION_ONE_VALUE, context);
            TemplateString optionTwoValue = await reader.ReadKnownObject<TemplateString>(OPTION_TWO_VALUE, context);
            // The refusal flag is a plain boolean, unlike the neighbouring fields, which are
            // templates that need the packing context.
            bool refuseOptionOne = reader.ReadBoolProperty(REFUSE_OPTION_ONE);
            TemplateString defaultValue = await reader.ReadKnownObject<TemplateString>(DEFAULT_VALUE, context);
            LocalizedTemplateString optionOneText = await reader.ReadKnownObject<LocalizedTemplateString>(OPTION_ONE_TEXT, context);
            LocalizedTemplateString optionTwoText = await reader.ReadKnownObject<LocalizedTemplateString>(OPTION_TWO_TEXT, context);

            // The decoded parts are gathered into a container, and the template is built from that
            // container together with the packing context.
            return new BinaryOptionInputItemTemplate(new BinaryOptionInputItemTemplateContainer(optionOneValue, optionTwoValue, refuseOptionOne, defaultValue, optionOneText, optionTwoText, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException if this converter is handed any type other than
            // BinaryOptionInputItemTemplate.
            BinaryOptionInputItemTemplate binaryInputTemplate = (BinaryOptionInputItemTemplate)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteParentAsync(() => new InputInteractionItemTemplateAbstractConverter().ToJson(binaryInputTemplate, writer, context));
            await writer.WriteKnownObjectAsync(OPTION_ONE_VALUE, binaryInputTemplate.OptionOneValue, context);
            await writer.WriteKnownObjectAsync(OPTION_TWO_VALUE, binaryInputTemplate.OptionTwoValue, context);
            writer.WriteBoolProperty(REFUSE_OPTION_ONE, binaryInputTemplate.RefuseOptionOne);
            await writer.WriteKnownObjectAsync(DEFAULT_VALUE, binaryInputTemplate.DefaultValue, context);
            await writer.WriteKnownObjectAsync(OPTION_ONE_TEXT, binaryInputTemplate.OptionOneText, context);
            await writer.WriteKnownObjectAsync(OPTION_TWO_TEXT, binaryInputTemplate.OptionTwoText, context);
        }
    }
}
