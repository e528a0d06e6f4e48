/*
 * Reads and writes an ItemCreationSubTask as JSON: its created sub-task errands, then its reload
 * merge strategy, then the fields of its OutputSubTask base through
 * OutputSubtaskAbstractConverter. FromJson reads the version tag first and picks the reader for
 * version 1 or 2. ToJson always writes version 2, so data loaded from version 1 is saved back in
 * the newer layout. Each reader builds an ItemCreationSubTaskContainer from the decoded errands,
 * strategy and parent container, then wraps it in a new ItemCreationSubTask.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class ItemCreationSubTaskTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Only this version is written, and FromJson must keep a case for each older number so
        /// data stored under it can still be read.
        /// </summary>
        private const int VERSION = 2;
        private const string ITEMS_PROPERTY_NAME = "i";
        private const string RELOAD_STRATEGY_NAME = "rs";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Any tag other than 1 or 2 ends in a ProgrammerSanityException rather than a guessed
            // layout.
            int version = reader.ReadVersionTag();
            return version switch
            {
                1 => FromJsonV1(reader, context),
                2 => FromJsonV2(reader, context),
                _ => throw new ProgrammerSanityException($"Unknown version {version}"),
            };
        }

        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            var items = await reader.ReadManyObjectsCustomAsync<CreatedSubTaskErrandContainer>(ITEMS_PROPERTY_NAME, context,
                () => new CreatedSubTaskErrandTypeConverter().ContainerFromJson(reader, context));

            OutputSubTaskContainer parent = await reader.ReadParentAsync<OutputSubTaskContainer>(
                () => new OutputSubtaskAbstractConverter().FromJson(reader, context));

            // Version 1 data has no strategy key, so DiscardChanges is filled in here. Once ToJson
            // writes the item again, the strategy is stored under the rs key.
            return new ItemCreationSubTask(new ItemCreationSubTaskContainer(items, Model.UI.ReloadMergeStrategy.DiscardChanges, parent), context);
        }

        private async ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader, PackingContext context)
        {
            var items = await reader.ReadManyObjectsCustomAsync<CreatedSubTaskErrandContainer>(ITEMS_PROPERTY_NAME, context,
                () => new CreatedSubTaskErrandTypeConverter().ContainerFromJson(reader, context));

            // The stored text is the enum name that ToString produced in ToJson, for example
            // DiscardChanges, which ToEnum turns back into the enum.
            Model.UI.ReloadMergeStrategy strat = reader.ReadStringProperty(RELOAD_STRATEGY_NAME).ToEnum<Model.UI.ReloadMergeStrategy>();

            OutputSubTaskContainer parent = await reader.ReadParentAsync<OutputSubTaskContainer>(
                () => new OutputSubtaskAbstractConverter().FromJson(reader, context));

            return new ItemCreationSubTask(new ItemCreationSubTaskContainer(items, strat, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var _object = (ItemCreationSubTask)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteManyKnownAsync(ITEMS_PROPERTY_NAME, _object.Items, context);
            writer.WriteStringProperty(RELOAD_STRATEGY_NAME, _object.ReloadMergeStrategy.ToString());
            await writer.WriteParentAsync(() => new OutputSubtaskAbstractConverter().ToJson(_object, writer, context));
        }
    }
}
