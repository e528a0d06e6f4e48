/*
 * Reads and writes the fields that grid columns share: a version 1 tag, identity, output name,
 * cell colour template, localized title, visibility, size and size mode. Column converters call it
 * inside a parent section and pass the returned GridColumnTemplateContainer to their own
 * constructors. ToJson takes the column object itself, as ComputedColumnTemplateTypeConverter
 * shows by passing its ComputedColumnTemplate.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid
{
    public class GridColumnTemplateAbstractConverter
    {
        const int VERSION = 1;
        const string OUTPUT_NAME = "on";
        const string CELL_COLOR = "cc";
        const string IDENTITY = "i";
        const string IS_VISIBLE = "iv";
        const string TITLE = "t";
        const string SIZE = "s";
        const string SIZE_MODE = "s";

		public async ValueTask<GridColumnTemplateContainer> FromJson(IJsonReader reader, PackingContext context)
        {
            // Checks the stored tag against VERSION before any field is read.
            reader.AssertVersionTag(VERSION);
            var identity = reader.ReadGuidProperty(IDENTITY);
            var outPutName = reader.ReadStringProperty(OUTPUT_NAME);
            var cellColor = await reader.ReadKnownObject<TemplateString>(CELL_COLOR, context);
            var title = await reader.ReadKnownObject<LocalizedTemplateString>(TITLE, context);
            var isVisible = reader.ReadBoolProperty(IS_VISIBLE);
            // Size and size mode come back as strings, because ToJson wrote them with ToString,
            // and the text goes to the container as read.
            var size = reader.ReadStringProperty(SIZE);
            var sizeMode = reader.ReadStringProperty(SIZE_MODE);
            return new GridColumnTemplateContainer(outPutName, cellColor, identity, title, isVisible, size, sizeMode);
		}

		public async ValueTask ToJson(GridColumnTemplate computedColumnTemplate, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            writer.WriteGuidProperty(IDENTITY, computedColumnTemplate.Identity);
            writer.WriteStringProperty(OUTPUT_NAME, computedColumnTemplate.OutputName);
            await writer.WriteKnownObjectAsync(CELL_COLOR, computedColumnTemplate.CellColor, context);
            await writer.WriteKnownObjectAsync(TITLE, computedColumnTemplate.Title, context);
            writer.WriteBoolProperty(IS_VISIBLE, computedColumnTemplate.IsVisible);
            // Size and size mode are written as their ToString text rather than as numbers or
            // enums.
            writer.WriteStringProperty(SIZE, computedColumnTemplate.Size.ToString());
            writer.WriteStringProperty(SIZE_MODE, computedColumnTemplate.SizeMode.ToString());
        }
    }
}
