/*
 * Converts a checklist sub-task template to and from JSON through the framework reader and writer.
 * ToJson writes version tag 2, then the blurb templates, the allow-add flag, the source variable
 * as a type-and-path string, the current row name, the unique id column and the reload strategy.
 * The parent block from the output sub-task converter comes last. FromJson reads the tag and
 * dispatches to a reader for version 1 or 2. Both readers build a
 * CheckListSubTaskTemplateContainer and wrap it in a CheckListSubTaskTemplate with the same
 * context.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class CheckListSubTaskTemplateTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// This is the tag ToJson writes, and FromJson still accepts 1 as well. Raising it needs a
        /// new reader branch that matches the new layout.
        /// </summary>
        private const int VERSION = 2;
        private const string PRE_BLURB_TEMPLATES_PROPERTY_NAME = "b";
        private const string ALLOW_ADD_PROPERTY_NAME = "a";
        private const string SOURCE_PROPERTY_NAME = "s";
        private const string CURRENT_ROW_NAME_PROPERTY_NAME = "c";

        /// <summary>
        /// These two keys belong only to the version 2 layout, and FromJsonV1 never reads them.
        /// </summary>
        private const string UNIQUE_ID_PROPERTY_NAME = "id";
        private const string RELOAD_STRATEGY_PROPERTY_NAME = "rs";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            int version = reader.ReadVersionTag();
            // FromJson is not async, so a tag other than 1 or 2 throws ProgrammerSanityException
            // straight from the call rather than through the returned task.
            return version switch
            {
                1 => FromJsonV1(reader, context),
                VERSION => FromJsonV2(reader, context),
                _ => throw new ProgrammerSanityException($"Unknown version {version}")
            };
        }

        /// <summary>
        /// Reads the version 1 layout, which goes from the current row name directly to the parent
        /// block.
        /// </summary>
        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            var preBlurbTemplates = await reader.ReadManyKnown<SubTaskItemBlurbTemplate>(PRE_BLURB_TEMPLATES_PROPERTY_NAME, context);
            bool allowAdd = reader.ReadBoolProperty(ALLOW_ADD_PROPERTY_NAME);
            VariableUsage source = VariableUsage.ParseWithType(reader.ReadStringProperty(SOURCE_PROPERTY_NAME));
            string currentRowName = reader.ReadStringProperty(CURRENT_ROW_NAME_PROPERTY_NAME);

            OutputSubTaskTemplateContainer parent = await reader.ReadParentAsync(() => new OutputSubTaskTemplateAbstractConverter().FromJson(reader, context));

            // Version 1 stores no unique id column or reload strategy, so "" and
            // ReloadMergeStrategy.DiscardChanges are passed. A version 1 record saved again by
            // ToJson therefore gets id "" and rs "DiscardChanges".
            return new CheckListSubTaskTemplate(new CheckListSubTaskTemplateContainer(preBlurbTemplates, allowAdd, source, currentRowName, "", ReloadMergeStrategy.DiscardChanges, parent), context);
        }

        private async ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader, PackingContext context)
        {
            var preBlurbTemplates = await reader.ReadManyKnown<SubTaskItemBlurbTemplate>(PRE_BLURB_TEMPLATES_PROPERTY_NAME, context);
            bool allowAdd = reader.ReadBoolProperty(ALLOW_ADD_PROPERTY_NAME);
            VariableUsage source = VariableUsage.ParseWithType(reader.ReadStringProperty(SOURCE_PROPERTY_NAME));
            string currentRowName = reader.ReadStringProperty(CURRENT_ROW_NAME_PROPERTY_NAME);

            string uniqueIdColumn = reader.ReadStringProperty(UNIQUE_ID_PROPERTY_NAME);
            // The strategy is stored as the enum member name that ToJson produces with ToString,
            // and ToEnum turns that name back into the enum.
            var reloadMergeStrategy = reader.ReadStringProperty(RELOAD_STRATEGY_PROPERTY_NAME).ToEnum<ReloadMergeStrategy>();

            OutputSubTaskTemplateContainer parent = await reader.ReadParentAsync(() => new OutputSubTaskTemplateAbstractConverter().FromJson(reader, context));

            return new CheckListSubTaskTemplate(new CheckListSubTaskTemplateContainer(preBlurbTemplates, allowAdd, source, currentRowName, uniqueIdColumn, reloadMergeStrategy, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            CheckListSubTaskTemplate checkListSubTaskTemplate = (CheckListSubTaskTemplate)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteManyKnownAsync(PRE_BLURB_TEMPLATES_PROPERTY_NAME, checkListSubTaskTemplate.PreBlurbTemplates, context);
            writer.WriteBoolProperty(ALLOW_ADD_PROPERTY_NAME, checkListSubTaskTemplate.AllowAdd);
            writer.WriteStringProperty(SOURCE_PROPERTY_NAME, checkListSubTaskTemplate.Source.ToTypeAndPathString());
            writer.WriteStringProperty(CURRENT_ROW_NAME_PROPERTY_NAME, checkListSubTaskTemplate.CurrentRowName);

            writer.WriteStringProperty(UNIQUE_ID_PROPERTY_NAME, checkListSubTaskTemplate.UniqueIdColumn);
            writer.WriteStringProperty(RELOAD_STRATEGY_PROPERTY_NAME, checkListSubTaskTemplate.ReloadMergeStrategy.ToString());

            // The parent fields are written after all checklist fields, matching where both
            // readers call ReadParentAsync.
            await writer.WriteParentAsync(() => new OutputSubTaskTemplateAbstractConverter().ToJson(checkListSubTaskTemplate, writer, context));
        }
    }
}
