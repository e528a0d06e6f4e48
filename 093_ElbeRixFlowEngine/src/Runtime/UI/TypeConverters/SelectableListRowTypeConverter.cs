/*
 * Converts a selectable list row, which holds a dictionary of scan field values, to and from
 * version 1 JSON. The general list row fields go in a parent block handled by
 * ListRowAbstractConverter. Reading is split out into ContainerFromJson so the row collection
 * converter can rebuild rows as containers without wrapping each one in a SelectableListRow.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class SelectableListRowTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const String SCAN_FIELD_VALUES = "s";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Wraps the container in a SelectableListRow. The version check happens inside
            // ContainerFromJson.
            return new ValueTask<ITypeConvertable>(new SelectableListRow(ContainerFromJson(reader, context), context));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var item = (SelectableListRow)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteDictionary(SCAN_FIELD_VALUES, item.ScanFields, context);
            writer.WriteParent(() => new ListRowAbstractConverter().ToJson(item, writer, context));
            return new ValueTask();

        }

        /// <summary>
        /// Internal so the collection converter can call it directly. It asserts the version itself
        /// because both read paths pass through here.
        /// </summary>
        internal SelectableListRowContainer ContainerFromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new SelectableListRowContainer(
                reader.ReadDictionary(SCAN_FIELD_VALUES, context),
                reader.ReadParent(() => new ListRowAbstractConverter().FromJson(reader, context)));
        }
    }
}
