/*
 * Converts a selectable list's row collection, with its selected indices and multiselect flag, to
 * and from version 1 JSON. Indices are stored as a string array and rows as a list of objects. On
 * read, each row is rebuilt by SelectableListRowTypeConverter.ContainerFromJson, which yields row
 * containers that the collection container receives.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class SelectableListRowCollectionTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const String SELECTED_INDICES_NAME = "i";
        private const String MULTISELECT_NAME = "m";
        private const String ROWS_NAME = "r";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new ValueTask<ITypeConvertable>(new SelectableListRowCollection(
                new SelectableListRowCollectionContainer(
                    reader.ReadStringArrayProperty(SELECTED_INDICES_NAME).Select(s => Int32.Parse(s, CultureInfo.InvariantCulture)),
                    reader.ReadBoolProperty(MULTISELECT_NAME),
                    reader.ReadManyObjectsCustom(ROWS_NAME, context, () => new SelectableListRowTypeConverter().ContainerFromJson(reader, context))),
                context));
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var listRows = (SelectableListRowCollection)canBeParsed;
            writer.WriteVersionTag(VERSION);
            // Indices are written as their decimal strings, so selections 0 and 2 become
            // ["0","2"].
            writer.WriteStringArrayProperty(SELECTED_INDICES_NAME, listRows.SelectedIndices.Select(s => s.ToString()).ToArray());
            writer.WriteBoolProperty(MULTISELECT_NAME, listRows.Multiselect);
            // The collection itself is passed as the sequence of rows to write.
            await writer.WriteManyKnownAsync(ROWS_NAME, listRows, context);
        }
    }
}
