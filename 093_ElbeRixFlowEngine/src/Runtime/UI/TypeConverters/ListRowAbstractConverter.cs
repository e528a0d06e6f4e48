/*
 * Reads and writes the list-row fields kept at this level: the index, large and small text, style
 * key and group text. It is not an IJsonTypeConverter. FromJson returns only a ListRowContainer
 * for the caller to wrap, and ToJson takes an already typed ListRow.
 * NonSelectableListRowTypeConverter calls both methods inside its parent section.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Util;
using System.Globalization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    internal class ListRowAbstractConverter
    {
        private const int VERSION = 1;
        private const string INDEX_NAME = "i";
        private const string LARGE_TEXT_NAME = "l";
        private const string SMALL_TEXT_NAME = "s";
        private const string STYLE_KEY_NAME = "k";
        private const string GROUP_TEXT_NAME = "g";

        public ListRowContainer FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);        

            // The index is kept as invariant-culture text, so row 12 is written as "12" and parsed
            // back to 12. Text that is not a whole number within int range makes int.Parse throw.
            // The arguments are read left to right, in the same i, l, s, k, g order that ToJson
            // writes them.
            return new ListRowContainer(
                int.Parse(reader.ReadStringProperty(INDEX_NAME), CultureInfo.InvariantCulture),
                reader.ReadStringProperty(LARGE_TEXT_NAME),
                reader.ReadStringProperty(SMALL_TEXT_NAME),
                reader.ReadStringProperty(STYLE_KEY_NAME),
                reader.ReadStringProperty(GROUP_TEXT_NAME));
        }

        public void ToJson(ListRow listRow, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(INDEX_NAME, listRow.RowIndex.ToString(CultureInfo.InvariantCulture));
            writer.WriteStringProperty(LARGE_TEXT_NAME, listRow.LargeText);
            writer.WriteStringProperty(SMALL_TEXT_NAME, listRow.SmallText);
            writer.WriteStringProperty(STYLE_KEY_NAME, listRow.Style);
            writer.WriteStringProperty(GROUP_TEXT_NAME, listRow.GroupText);
        }
    }
}
