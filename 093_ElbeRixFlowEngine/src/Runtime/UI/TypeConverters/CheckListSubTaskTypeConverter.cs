/*
 * Converts a check-list sub-task, a list of errand items plus row and reload settings, to and from
 * JSON. Writing always emits version 2, and reading dispatches on the stored tag. Version 1
 * payloads lack the unique column id and the reload strategy, so they get an empty string and
 * ReloadMergeStrategy.DiscardChanges instead. Each item is read through
 * CheckListSubTaskErrandTypeConverter.ContainerFromJson, so the list holds containers. The shared
 * output sub-task fields are read and written last through OutputSubtaskAbstractConverter.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    /// <summary>
    /// Handles reading and writing <see cref="CheckListSubTask" /> objects from a JSON representation.
    /// </summary>
    public class CheckListSubTaskTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Version 2 of this converter.
        /// </summary>
        private const int VERSION = 2;

        //Root
        private const string ITEMS_PROPERTY_NAME = "i";
        private const string ALLOW_ADD_PROPERTY_NAME = "a";
        private const string CURRENT_ROW_NAME_PROPERTY_NAME = "c";
        private const string UNIQUE_COLUMN_ID_PROPERTY_NAME = "id";
        private const string RELOAD_STRATEGY_PROPERTY_NAME = "rs";

        /// <inherit />
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();
            switch (version)
            {
                case 1:
                    return FromJsonV1(reader, context);
                case 2:
                    return FromJsonV2(reader, context);
                default:
                    // An unrecognised tag, for example 3, throws instead of being read with a
                    // guessed layout.
                    throw new ProgrammerSanityException($"Unknown version {version}");
            }
        }

        /// <summary>
        /// Reads a version 1 object from a JSON representation.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="context">The context to read in.</param>
        /// <returns></returns>
        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            // The custom callback sends each element through ContainerFromJson, which asserts that
            // element's own version tag of 1 and reads its parent errand section as well.
            var items = await reader.ReadManyObjectsCustomAsync(ITEMS_PROPERTY_NAME, context, () => new CheckListSubTaskErrandTypeConverter().ContainerFromJson(reader, context));

            var allowAdd = reader.ReadBoolProperty(ALLOW_ADD_PROPERTY_NAME);
            var currentRow = reader.ReadStringProperty(CURRENT_ROW_NAME_PROPERTY_NAME);
            var outputSubTask = await reader.ReadParentAsync(() => new OutputSubtaskAbstractConverter().FromJson(reader, context));

            // Fills the two fields version 1 never stored: an empty unique column id and
            // DiscardChanges as the merge strategy, so old payloads load with that reload
            // behaviour.
            return new CheckListSubTask(new CheckListSubTaskContainer(items, allowAdd, currentRow, string.Empty, ReloadMergeStrategy.DiscardChanges, outputSubTask), context);
        }

        /// <summary>
        /// Reads a version 2 object from a JSON representation.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="context">The context to read in.</param>
        /// <returns></returns>
        private async ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader, PackingContext context)
        {
            var items = await reader.ReadManyObjectsCustomAsync(ITEMS_PROPERTY_NAME, context, () => new CheckListSubTaskErrandTypeConverter().ContainerFromJson(reader, context));

            var allowAdd = reader.ReadBoolProperty(ALLOW_ADD_PROPERTY_NAME);
            var currentRow = reader.ReadStringProperty(CURRENT_ROW_NAME_PROPERTY_NAME);
            var uniqueColumnId = reader.ReadStringProperty(UNIQUE_COLUMN_ID_PROPERTY_NAME);
            // ToJson stores the strategy as its enum member name, and that name is parsed back
            // here, so stored values are tied to the ReloadMergeStrategy member names.
            var reloadMergeStrategy = reader.ReadStringProperty(RELOAD_STRATEGY_PROPERTY_NAME).ToEnum<ReloadMergeStrategy>();
            var outputSubTask = await reader.ReadParentAsync(() => new OutputSubtaskAbstractConverter().FromJson(reader, context));

            return new CheckListSubTask(
                new CheckListSubTaskContainer(
                    items,
                    allowAdd,
                    currentRow,
                    uniqueColumnId,
                    reloadMergeStrategy,
                    outputSubTask),
                context);
        }

        /// <inherit />
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var checkListSubTask = (CheckListSubTask)canBeParsed;
            writer.WriteVersionTag(VERSION);

            // Items are written as known objects in a single list property before the scalar
            // fields, matching the read order in FromJsonV2.
            await writer.WriteManyKnownAsync(ITEMS_PROPERTY_NAME, checkListSubTask.Items, context);

            writer.WriteBoolProperty(ALLOW_ADD_PROPERTY_NAME, checkListSubTask.AllowAdd);
            writer.WriteStringProperty(CURRENT_ROW_NAME_PROPERTY_NAME, checkListSubTask.CurrentRowName);
            writer.WriteStringProperty(UNIQUE_COLUMN_ID_PROPERTY_NAME, checkListSubTask.UniqueIdColumn);
            // Writes the enum as its name, for example DiscardChanges, which FromJsonV2 turns back
            // into the enum with ToEnum.
            writer.WriteStringProperty(RELOAD_STRATEGY_PROPERTY_NAME, checkListSubTask.ReloadMergeStrategy.ToString());

            await writer.WriteParentAsync(() => new OutputSubtaskAbstractConverter().ToJson(checkListSubTask, writer, context));
        }
    }
}
