/*
 * Converts record-field templates to and from JSON in layout version 1. It reads and writes a
 * label, a text and a large-text flag, then a parent section. Unlike the input converters in this
 * namespace, its parent section goes through InteractionItemTemplateAbstractConverter rather than
 * the input-interaction converter.
 */
using System.Threading.Tasks;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class RecordFieldItemTemplateTypeConverter : IJsonTypeConverter
    {
        const int VERSION = 1;
        const string LABEL_PROPERTY_NAME = "l";
        const string TEXT_PROPERTY_NAME = "t";
        /// <summary>
        /// On write this key holds the template's UseLargeFont value. On read the value is passed
        /// to the container as useLargeText.
        /// </summary>
        const string USE_LARGE_TEXT_PROPERTY_NAME = "u";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Only layout version 1 is accepted, and any other tag is rejected.
            reader.AssertVersionTag(VERSION);

            var label = await reader.ReadKnownObject<LocalizedTemplateString>(LABEL_PROPERTY_NAME, context);
            var text = await reader.ReadKnownObject<LocalizedTemplateString>(TEXT_PROPERTY_NAME, context);
            var useLargeText = reader.ReadBoolProperty(USE_LARGE_TEXT_PROPERTY_NAME);

            // The parent section is read after the three own properties, in the same order ToJson
            // writes them.
            var baseTemplate = await reader.ReadParentAsync(() => (new InteractionItemTemplateAbstractConverter()).FromJson(reader, context));

            var template = new RecordFieldItemTemplateContainer(label, text, useLargeText, baseTemplate);
            return new RecordFieldItemTemplate(template, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException for any object that is not a
            // RecordFieldItemTemplate.
            var recordFieldItemTemplate = (RecordFieldItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);

            await writer.WriteKnownObjectAsync(LABEL_PROPERTY_NAME, recordFieldItemTemplate.Label, context);
            await writer.WriteKnownObjectAsync(TEXT_PROPERTY_NAME, recordFieldItemTemplate.Text, context);
            writer.WriteBoolProperty(USE_LARGE_TEXT_PROPERTY_NAME, recordFieldItemTemplate.UseLargeFont);

            // The base section is written last with the interaction-item converter, the same
            // converter FromJson uses to read it.
            await writer.WriteParentAsync(() => (new InteractionItemTemplateAbstractConverter()).ToJson(recordFieldItemTemplate, writer, context));
        }
    }
}
