/*
 * Writes and reads the fields the grid column converters share: a version tag, then the output
 * name and the title as string properties. Reading returns a plain GridColumnContainer rather than
 * a column, and each column-specific converter wraps it in its own container type.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters
{
    /// <summary>
    /// (De-)serializes GridColumn specific (de-)serialization
    /// </summary>
    class GridColumnAbstractConverter
    {
        private const int VERSION = 1;

        private const string OUTPUT_NAME_NAME = "o";
        private const string TITLE_NAME = "t";

        public void ToJson(GridColumn gridColumn, IJsonWriter writer, PackingContext context)
        {
            // FromJson checks this tag before reading the two strings, so both methods must keep
            // the same order.
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(OUTPUT_NAME_NAME, gridColumn.OutputName);
            writer.WriteStringProperty(TITLE_NAME, gridColumn.Title);
        }

        public GridColumnContainer FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new GridColumnContainer(reader.ReadStringProperty(OUTPUT_NAME_NAME), reader.ReadStringProperty(TITLE_NAME));
        }
    }
}
