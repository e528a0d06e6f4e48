/*
 * Converts a value list grid column template to and from JSON. FromJson reads a version tag and
 * hands the rest to one of three readers. Each reader reads the shared grid column part through
 * GridColumnTemplateAbstractConverter, then the column's own properties by short keys, and older
 * versions supply defaults for the properties they lack. ToJson always writes version 3: the
 * parent part first, then the same properties in the order FromJsonV3 reads them, so newly written
 * data is read back by FromJsonV3.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid
{
    public class ValueListColumnTemplateTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Tag that ToJson writes. FromJson still accepts tags 1 through 3, so raising this value
        /// needs a new reader and a new switch case, and the older readers must stay for data
        /// already stored.
        /// </summary>
        private const int VERSION = 3;

        /// <summary>
        /// These short strings are the property keys in the stored JSON; renaming one means data
        /// written under the old key is no longer found by that name.
        /// </summary>
        private const string SOURCE_EXPRESSION = "se";
        private const string ROW_TEXT_EXPRESSION = "rte";
        private const string DEPENDENCY_COLUMN_IDENTITIES = "dci";
        private const string KEY_EXPRESSION = "ke";
        private const string SOURCE_COLUMN_OR_NULL = "scon";
        private const string SELECT_KEY = "sk";
        private const string EDITABLE_FOR_NEW = "efn";
        private const string SCANNABLE = "sv";
        /// <summary>
        /// Added in version 3; data written under earlier versions has no value for this key.
        /// </summary>
        private const string RELOAD_STRATEGY_NAME = "rs";

        public async ValueTask<ITypeConvertable> FromJson(
            IJsonReader reader,
            PackingContext context
        )
        {
            // The tag is read before any property because it decides which reader handles the
            // rest.
            int versionTag = reader.ReadVersionTag();
            // Example: data tagged 2 goes to FromJsonV2, while a tag of 0 or 4 reaches the discard
            // arm and throws ProgrammerSanityException.
            return versionTag switch
            {
                1 => await FromJsonV1(reader, context),
                2 => await FromJsonV2(reader, context),
                3 => await FromJsonV3(reader, context),
                _ => throw new ProgrammerSanityException("Version has not been implemented")
            };
        }

        /// <summary>
        /// Reads the oldest layout, which has neither a scannable flag nor a reload strategy, so
        /// the template is built with scannable set to false and
        /// ReloadMergeStrategy.DiscardChanges.
        /// </summary>
        private async ValueTask<ValueListColumnTemplate> FromJsonV1(
            IJsonReader reader,
            PackingContext context
        )
        {
            // The grid column base part is read first, by GridColumnTemplateAbstractConverter
            // through ReadParentAsync, and is passed as the last constructor argument.
            GridColumnTemplateContainer parent = await reader.ReadParentAsync(
                () => new GridColumnTemplateAbstractConverter().FromJson(reader, context)
            );
            TemplateString sourceExpression = await reader.ReadKnownObject<TemplateString>(
                SOURCE_EXPRESSION,
                context
            );
            TemplateString rowTextExpression = await reader.ReadKnownObject<TemplateString>(
                ROW_TEXT_EXPRESSION,
                context
            );
            string[] dependencyColumnIdentityStrings = reader.ReadStringArrayProperty(
                DEPENDENCY_COLUMN_IDENTITIES
            );
            TemplateString keyExpressionOrNull = await reader.ReadKnownObject<TemplateString>(
                KEY_EXPRESSION,
                context
            );
            // A null string maps to a null VariableUsage, and any other string is parsed with
            // ParseWithType; this matches ToJson, which writes either ToTypeAndPathString or null.
            string sourceColumnString = reader.ReadStringProperty(SOURCE_COLUMN_OR_NULL);
            VariableUsage sourceColumnOrNull = null == sourceColumnString
                ? null
                : VariableUsage.ParseWithType(sourceColumnString);
            bool selectKey = reader.ReadBoolProperty(SELECT_KEY);
            bool editableForNew = reader.ReadBoolProperty(EDITABLE_FOR_NEW);
            // Select is lazy, so each identity string goes through Guid.Parse only when the
            // sequence is enumerated, and a malformed string throws FormatException at that point
            // rather than here.
            return new ValueListColumnTemplate(
                sourceExpression,
                rowTextExpression,
                keyExpressionOrNull,
                selectKey,
                sourceColumnOrNull,
                dependencyColumnIdentityStrings.Select(Guid.Parse),
                editableForNew,
                false,
                ReloadMergeStrategy.DiscardChanges,
                parent
            );
        }

        /// <summary>
        /// Version 2 adds the scannable flag under key sv; the reload strategy is still absent and
        /// defaults to DiscardChanges.
        /// </summary>
        private async ValueTask<ValueListColumnTemplate> FromJsonV2(
            IJsonReader reader,
            PackingContext context
        )
        {
            GridColumnTemplateContainer parent = await reader.ReadParentAsync(
                () => new GridColumnTemplateAbstractConverter().FromJson(reader, context)
            );
            TemplateString sourceExpression = await reader.ReadKnownObject<TemplateString>(
                SOURCE_EXPRESSION,
                context
            );
            TemplateString rowTextExpression = await reader.ReadKnownObject<TemplateString>(
                ROW_TEXT_EXPRESSION,
                context
            );
            string[] dependencyColumnIdentityStrings = reader.ReadStringArrayProperty(
                DEPENDENCY_COLUMN_IDENTITIES
            );
            TemplateString keyExpressionOrNull = await reader.ReadKnownObject<TemplateString>(
                KEY_EXPRESSION,
                context
            );
            string sourceColumnString = reader.ReadStringProperty(SOURCE_COLUMN_OR_NULL);
            VariableUsage sourceColumnOrNull = null == sourceColumnString
                ? null
                : VariableUsage.ParseWithType(sourceColumnString);
            bool selectKey = reader.ReadBoolProperty(SELECT_KEY);
            bool editableForNew = reader.ReadBoolProperty(EDITABLE_FOR_NEW);
            bool scannable = reader.ReadBoolProperty(SCANNABLE);
            return new ValueListColumnTemplate(
                sourceExpression,
                rowTextExpression,
                keyExpressionOrNull,
                selectKey,
                sourceColumnOrNull,
                dependencyColumnIdentityStrings.Select(Guid.Parse),
                editableForNew,
                scannable,
                ReloadMergeStrategy.DiscardChanges,
                parent
            );
        }

        /// <summary>
        /// Reads the current layout that ToJson writes: the version 2 properties plus the reload
        /// strategy, which is stored as the enum member's name.
        /// </summary>
        private async ValueTask<ValueListColumnTemplate> FromJsonV3(
            IJsonReader reader,
            PackingContext context
        )
        {
            GridColumnTemplateContainer parent = await reader.ReadParentAsync(
                () => new GridColumnTemplateAbstractConverter().FromJson(reader, context)
            );
            TemplateString sourceExpression = await reader.ReadKnownObject<TemplateString>(
                SOURCE_EXPRESSION,
                context
            );
            TemplateString rowTextExpression = await reader.ReadKnownObject<TemplateString>(
                ROW_TEXT_EXPRESSION,
                context
            );
            string[] dependencyColumnIdentityStrings = reader.ReadStringArrayProperty(
                DEPENDENCY_COLUMN_IDENTITIES
            );
            TemplateString keyExpressionOrNull = await reader.ReadKnownObject<TemplateString>(
                KEY_EXPRESSION,
                context
            );
            string sourceColumnString = reader.ReadStringProperty(SOURCE_COLUMN_OR_NULL);
            VariableUsage sourceColumnOrNull = null == sourceColumnString
                ? null
                : VariableUsage.ParseWithType(sourceColumnString);
            bool selectKey = reader.ReadBoolProperty(SELECT_KEY);
            bool editableForNew = reader.ReadBoolProperty(EDITABLE_FOR_NEW);
            bool scannable = reader.ReadBoolProperty(SCANNABLE);
            // The stored text is the enum's ToString output from ToJson, and ToEnum converts it
            // back; for example, DiscardChanges is stored as the text DiscardChanges.
            ReloadMergeStrategy reloadMergeStrategy = reader.ReadStringProperty(RELOAD_STRATEGY_NAME).ToEnum<ReloadMergeStrategy>();
            return new ValueListColumnTemplate(
                sourceExpression,
                rowTextExpression,
                keyExpressionOrNull,
                selectKey,
                sourceColumnOrNull,
                dependencyColumnIdentityStrings.Select(Guid.Parse),
                editableForNew,
                scannable,
                reloadMergeStrategy,
                parent
            );
        }

        /// <summary>
        /// Writes the version 3 layout whatever version the template was read from, so loading old
        /// data and saving it again stores it as version 3.
        /// </summary>
        public async ValueTask ToJson(
            ITypeConvertable canBeParsed,
            IJsonWriter writer,
            PackingContext context
        )
        {
            // The cast throws InvalidCastException if this converter is given any other
            // ITypeConvertable.
            ValueListColumnTemplate valueListColumnTemplate = (ValueListColumnTemplate) canBeParsed;
            writer.WriteVersionTag(VERSION);
            // The same object is handed to the grid column converter, which writes the base column
            // part; it is written first because the readers read it first.
            await writer.WriteParentAsync(() => new GridColumnTemplateAbstractConverter().ToJson(valueListColumnTemplate, writer, context));
            await writer.WriteKnownObjectAsync(
                SOURCE_EXPRESSION,
                valueListColumnTemplate.RowSourceExpression,
                context
            );
            await writer.WriteKnownObjectAsync(
                ROW_TEXT_EXPRESSION,
                valueListColumnTemplate.RowTextExpression,
                context
            );
            // Each Guid is written in ToString's default hyphenated form, 32 hex digits in groups
            // of 8-4-4-4-12, which Guid.Parse in the readers accepts.
            writer.WriteStringArrayProperty(
                DEPENDENCY_COLUMN_IDENTITIES,
                valueListColumnTemplate
                    .DependencyColumnIdentities.Select(di => di.ToString())
                    .ToArray()
            );
            await writer.WriteKnownObjectAsync(
                KEY_EXPRESSION,
                valueListColumnTemplate.KeyExpressionOrNull,
                context
            );
            // When SourceColumnOrNull is null, the null-conditional operator makes this write
            // null, which the readers map back to a null VariableUsage.
            writer.WriteStringProperty(SOURCE_COLUMN_OR_NULL, valueListColumnTemplate.SourceColumnOrNull?.ToTypeAndPathString());
            writer.WriteBoolProperty(SELECT_KEY, valueListColumnTemplate.SelectKey);
            writer.WriteBoolProperty(EDITABLE_FOR_NEW, valueListColumnTemplate.EditableForNew);
            writer.WriteBoolProperty(SCANNABLE, valueListColumnTemplate.Scannable);
            // Written last, matching the position where FromJsonV3 reads it.
            writer.WriteStringProperty(RELOAD_STRATEGY_NAME, valueListColumnTemplate.ReloadMergeStrategy.ToString());
        }
    }
}
