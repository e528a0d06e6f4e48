/*
 * Converts list-selection interaction templates to and from the serializer's JSON form. FromJson
 * reads a version tag, sends the record to the reader for versions 1, 2 or 3, and wraps the
 * resulting container in a ListSelectionItemTemplate. Each reader reads its own fields first and
 * then the nested parent section through InputInteractionItemTemplateAbstractConverter. ToJson
 * always writes the newest layout, so an older record that is loaded and saved again comes back as
 * version 3, with the values that were filled in on load now stored explicitly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class ListSelectionItemTemplateTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Layout version that ToJson stamps. FromJson still accepts versions 1 and 2, so raising
        /// this constant means adding a new case and reader method while keeping the old ones.
        /// </summary>
        const int VERSION = 3;

        /// <summary>
        /// Short JSON property keys shared by the readers and ToJson. Changing any value stops
        /// existing stored records from being read back under that key.
        /// </summary>
        const string ROW_TEMPLATE_PROPERTY_NAME = "r";
        const string MULTI_SELECT_PROPERTY_NAME = "m";
        const string SOURCE_PROPERTY_NAME = "s";
        const string PROMPT_PROPERTY_NAME = "p";
        const string INLINE_OPTION = "io";
        const string ALLOW_EMPTY = "ae";
        const string RESULT_TRANSFORMATION_EXPRESSION_PROPERTY_NAME = "rt";
        const string AUTO_SHOW_PROPERTY_NAME = "a";
        const string DEFAULT_SELECTION_EXPRESSION_PROPERTY_NAME = "d";
        const string BARCODE_MATCH_FIELDS_PROPERTY_NAME = "b";
        const string HANDLES_BARCODES_INTERNALLY = "h";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // The version tag is read before any field, because it selects the layout that the
            // rest of the record follows.
            int version = reader.ReadVersionTag();

            ListSelectionItemTemplateContainer template;

            switch (version)
            {
                case 1:
                    template = await FromJsonV1(reader, context);
#pragma warning disable CS0618 // Type or member is obsolete.
                    var item = new ListSelectionItemTemplate(template, context);
#pragma warning restore CS0618 // Type or member is obsolete.
                    return item;
                case 2:
                    template = await FromJsonV2(reader, context);
#pragma warning disable CS0618 // Type or member is obsolete.
                    item = new ListSelectionItemTemplate(template, context);
#pragma warning restore CS0618 // Type or member is obsolete.
                    return item;
                case 3:
                    template = await FromJsonV3(reader, context);
#pragma warning disable CS0618 // Type or member is obsolete.
                    item = new ListSelectionItemTemplate(template, context);
#pragma warning restore CS0618 // Type or member is obsolete.
                    return item;
                default:
                    // Any tag other than 1, 2 or 3 ends here, for example a record stamped 4.
                    throw new ProgrammerSanityException("Version is not implemented.");
            }
        }

        /// <summary>
        /// Reads the oldest layout, which has no inline-option or allow-empty fields. The inline
        /// option is fixed to Automatic, and allowEmpty copies the multi-select flag.
        /// </summary>
        async ValueTask<ListSelectionItemTemplateContainer> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            var template = await reader.ReadKnownObject<ListRowTemplate>(ROW_TEMPLATE_PROPERTY_NAME, context);
            var multiSelect = reader.ReadBoolProperty(MULTI_SELECT_PROPERTY_NAME);
            // The source string goes through ParseWithType, which is the read-side partner of the
            // ToTypeAndPathString call in ToJson.
            var source = VariableUsage.ParseWithType(reader.ReadStringProperty(SOURCE_PROPERTY_NAME));

            var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);

            var resultTransformationExpression = await reader.ReadKnownObject<TemplateString>(RESULT_TRANSFORMATION_EXPRESSION_PROPERTY_NAME, context);
            var autoShow = reader.ReadBoolProperty(AUTO_SHOW_PROPERTY_NAME);
            var defaultSelectionExpression = await reader.ReadKnownObject<TemplateString>(DEFAULT_SELECTION_EXPRESSION_PROPERTY_NAME, context);
            // The string array is copied into a new List so the container receives a list.
            var barcodeMatchFields = new List<string>(reader.ReadStringArrayProperty(BARCODE_MATCH_FIELDS_PROPERTY_NAME));
            var handlesBarcodesInternally = reader.ReadBoolProperty(HANDLES_BARCODES_INTERNALLY);
            // Derived rather than read. A version-1 record with multi-select true gives allowEmpty
            // true, and one with false gives false.
            var allowEmpty = multiSelect;

            // The base input-interaction fields sit in a nested parent section after this type's
            // own fields. The lambda delegates that section to the base converter.
            var baseTemplate = await reader.ReadParentAsync(()
                => (new InputInteractionItemTemplateAbstractConverter()).FromJson(reader, context));
#pragma warning disable CS0618 // Type or member is obsolete.
            return new ListSelectionItemTemplateContainer(
                rowTemplate: template,
                multiSelect: multiSelect,
                source: source,
                prompt: prompt,
                resultTransformationExpression: resultTransformationExpression,
                autoShow: autoShow,
                inlineOption: ListSelectionInlineOption.Automatic,
                defaultSelectionExpression: defaultSelectionExpression,
                barcodeMatchFields: barcodeMatchFields,
                handlesBarcodesInternally: handlesBarcodesInternally,
                allowEmpty: allowEmpty,
                parent: baseTemplate);
#pragma warning restore CS0618 // Type or member is obsolete.
        }

        /// <summary>
        /// Version 2 adds the inline option, read as a string and converted to the enum.
        /// Allow-empty is still not stored, so it again follows the multi-select flag.
        /// </summary>
        async ValueTask<ListSelectionItemTemplateContainer> FromJsonV2(IJsonReader reader, PackingContext context)
        {
            var template = await reader.ReadKnownObject<ListRowTemplate>(ROW_TEMPLATE_PROPERTY_NAME, context);
            var isMulti = reader.ReadBoolProperty(MULTI_SELECT_PROPERTY_NAME);
            var source = VariableUsage.ParseWithType(reader.ReadStringProperty(SOURCE_PROPERTY_NAME));

            var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);

            var transformation = await reader.ReadKnownObject<TemplateString>(RESULT_TRANSFORMATION_EXPRESSION_PROPERTY_NAME, context);
            var autoShow = reader.ReadBoolProperty(AUTO_SHOW_PROPERTY_NAME);
            var defaultExpression = await reader.ReadKnownObject<TemplateString>(DEFAULT_SELECTION_EXPRESSION_PROPERTY_NAME, context);
            var matchFields = new List<string>(reader.ReadStringArrayProperty(BARCODE_MATCH_FIELDS_PROPERTY_NAME));
            var handleBar = reader.ReadBoolProperty(HANDLES_BARCODES_INTERNALLY);
            // The stored string is the enum member name that ToJson writes with ToString, so
            // renaming a ListSelectionInlineOption member changes which names match.
            var inline = reader.ReadStringProperty(INLINE_OPTION).ToEnum<ListSelectionInlineOption>();

            var baseTemplate = await reader.ReadParentAsync(()
                => (new InputInteractionItemTemplateAbstractConverter()).FromJson(reader, context));
#pragma warning disable CS0618 // Type or member is obsolete.
            return new ListSelectionItemTemplateContainer(
                rowTemplate: template,
                multiSelect: isMulti,
                source: source,
                prompt: prompt,
                resultTransformationExpression: transformation,
                autoShow: autoShow,
                inlineOption: inline,
                defaultSelectionExpression: defaultExpression,
                barcodeMatchFields: matchFields,
                handlesBarcodesInternally: handleBar,
                allowEmpty: isMulti,
                parent: baseTemplate);
#pragma warning restore CS0618 // Type or member is obsolete.
        }

        /// <summary>
        /// Version 3 reads every field explicitly, including allow-empty, so that flag no longer
        /// has to match multi-select. Fields are read in the same order ToJson writes them.
        /// </summary>
        async ValueTask<ListSelectionItemTemplateContainer> FromJsonV3(IJsonReader reader, PackingContext context)
        {
            var template = await reader.ReadKnownObject<ListRowTemplate>(ROW_TEMPLATE_PROPERTY_NAME, context);
            var multi = reader.ReadBoolProperty(MULTI_SELECT_PROPERTY_NAME);
            var source = VariableUsage.ParseWithType(reader.ReadStringProperty(SOURCE_PROPERTY_NAME));

            var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);

            var transformation = await reader.ReadKnownObject<TemplateString>(RESULT_TRANSFORMATION_EXPRESSION_PROPERTY_NAME, context);
            var autoShow = reader.ReadBoolProperty(AUTO_SHOW_PROPERTY_NAME);
            var defaultExpression = await reader.ReadKnownObject<TemplateString>(DEFAULT_SELECTION_EXPRESSION_PROPERTY_NAME, context);
            var matchFields = new List<string>(reader.ReadStringArrayProperty(BARCODE_MATCH_FIELDS_PROPERTY_NAME));
            var handleBar = reader.ReadBoolProperty(HANDLES_BARCODES_INTERNALLY);
            var inline = reader.ReadStringProperty(INLINE_OPTION).ToEnum<ListSelectionInlineOption>();
            var allowEmpty = reader.ReadBoolProperty(ALLOW_EMPTY);

            var baseTemplate = await reader.ReadParentAsync(()
                => (new InputInteractionItemTemplateAbstractConverter()).FromJson(reader, context));
#pragma warning disable CS0618 // Type or member is obsolete.
            return new ListSelectionItemTemplateContainer(
                rowTemplate: template,
                multiSelect: multi,
                source: source,
                prompt: prompt,
                resultTransformationExpression: transformation,
                autoShow: autoShow,
                inlineOption: inline,
                defaultSelectionExpression: defaultExpression,
                barcodeMatchFields: matchFields,
                handlesBarcodesInternally: handleBar,
                allowEmpty: allowEmpty,
                parent: baseTemplate);
#pragma warning restore CS0618 // Type or member is obsolete.
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException if this converter is handed any object that is
            // not a ListSelectionItemTemplate.
            var selectionItemTemplate = (ListSelectionItemTemplate)canBeParsed;
            // The tag is always VERSION (3), and the properties below follow the version-3 layout
            // that FromJsonV3 reads.
            writer.WriteVersionTag(VERSION);

            await writer.WriteKnownObjectAsync(ROW_TEMPLATE_PROPERTY_NAME, selectionItemTemplate.RowTemplate, context);
            writer.WriteBoolProperty(MULTI_SELECT_PROPERTY_NAME, selectionItemTemplate.MultiSelect);
            writer.WriteStringProperty(SOURCE_PROPERTY_NAME, selectionItemTemplate.Source.ToTypeAndPathString());

            await writer.WriteKnownObjectAsync(PROMPT_PROPERTY_NAME, selectionItemTemplate.Prompt, context);

            await writer.WriteKnownObjectAsync(RESULT_TRANSFORMATION_EXPRESSION_PROPERTY_NAME, selectionItemTemplate.ResultTransformationExpression, context);
            writer.WriteBoolProperty(AUTO_SHOW_PROPERTY_NAME, selectionItemTemplate.AutoShow);
            await writer.WriteKnownObjectAsync(DEFAULT_SELECTION_EXPRESSION_PROPERTY_NAME, selectionItemTemplate.DefaultSelectionExpression, context);
            // The list is written as an array, and FromJson copies it back into a List.
            writer.WriteStringArrayProperty(BARCODE_MATCH_FIELDS_PROPERTY_NAME, selectionItemTemplate.BarcodeMatchFields.ToArray());
            writer.WriteBoolProperty(HANDLES_BARCODES_INTERNALLY, selectionItemTemplate.HandlesBarcodesInternally);
            writer.WriteStringProperty(INLINE_OPTION, selectionItemTemplate.InlineOption.ToString());
            // Written explicitly, so a version-1 or version-2 record saved again keeps the value
            // that was derived from multi-select on load.
            writer.WriteBoolProperty(ALLOW_EMPTY, selectionItemTemplate.AllowEmpty);
            // The parent section is written last, matching the point where the readers call
            // ReadParentAsync. The same object is passed on so the base converter can write its
            // fields.
            await writer.WriteParentAsync(() => (new InputInteractionItemTemplateAbstractConverter()).ToJson(selectionItemTemplate, writer, context));
        }
    }
}
