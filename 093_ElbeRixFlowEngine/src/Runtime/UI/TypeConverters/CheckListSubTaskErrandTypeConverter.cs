/*
 * Converts a check-list sub-task errand to and from JSON under version tag 1. It writes the item
 * id, the completion flag, the row record and the execution id, then the shared errand fields
 * through ErrandAbstractConverter as a parent section. Reading is split in two. ContainerFromJson
 * returns the bare container, which CheckListSubTaskTypeConverter reuses for each list item, and
 * FromJson wraps that container into a CheckListSubTaskErrand. A missing execution identity is
 * stored as Guid.Empty and turned back into null on read.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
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
    /// Handles reading and writing <see cref="CheckListSubTaskErrand" /> objects from a JSON representation.
    /// </summary>
    public class CheckListSubTaskErrandTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Version 1 of this converter.
        /// </summary>
        private const int VERSION = 1;

        // Fields
        private const string ITEM_ID_PROPERTY_NAME = "i";
        private const string IS_COMPLETED_PROPERTY_NAME = "c";
        private const string ROW_TRINKET_PROPERTY_NAME = "r";
        private const string EXECUTION_IDENTITY_PROPERTY_NAME = "e";

        /// <inherit />
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            return new CheckListSubTaskErrand(await ContainerFromJson(reader, context), context);
        }

        internal async ValueTask<CheckListSubTaskErrandContainer> ContainerFromJson(IJsonReader reader, PackingContext context)
        {
            // Asserts the one known version instead of switching on it, so a payload here must
            // carry tag 1 before any field is read.
            reader.AssertVersionTag(VERSION);

            var itemId = reader.ReadGuidProperty(ITEM_ID_PROPERTY_NAME);
            var isCompleted = reader.ReadBoolProperty(IS_COMPLETED_PROPERTY_NAME);
            var rowTrinket = await reader.ReadKnownObject<RecordTrinket>(ROW_TRINKET_PROPERTY_NAME, context);
            var executionId = reader.ReadGuidProperty(EXECUTION_IDENTITY_PROPERTY_NAME);
            // The parent errand section is read last, matching ToJson, which writes it after this
            // type's own fields.
            var parenterrand = await reader.ReadParentAsync(() => new ErrandAbstractConverter().FromJson(reader, context));

            return new CheckListSubTaskErrandContainer(
                itemId,
                isCompleted,
                rowTrinket,
                executionId == Guid.Empty ? null : executionId,
                parenterrand);
        }

        /// <inherit />
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var subtaskErrand = (CheckListSubTaskErrand)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteGuidProperty(ITEM_ID_PROPERTY_NAME, subtaskErrand.ItemId);
            writer.WriteBoolProperty(IS_COMPLETED_PROPERTY_NAME, subtaskErrand.IsCompleted);
            await writer.WriteKnownObjectAsync(ROW_TRINKET_PROPERTY_NAME, subtaskErrand.RowTrinket, context);
            writer.WriteGuidProperty(EXECUTION_IDENTITY_PROPERTY_NAME, subtaskErrand.ExecutionIdentity ?? Guid.Empty);
            await writer.WriteParentAsync(() => new ErrandAbstractConverter().ToJson(subtaskErrand, writer, context));
        }
    }
}
