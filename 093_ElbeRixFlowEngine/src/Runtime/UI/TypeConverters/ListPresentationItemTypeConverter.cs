/*
 * Converts a ListPresentationItem to and from JSON: a prompt string, then the full list of
 * non-selectable rows, then the InteractionItem base fields in the parent section. Rows are
 * written from AllRows and read back as NonSelectableListRow objects.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class ListPresentationItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string PROMPT_NAME = "p";
        private const string ROWS_NAME = "r";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            string prompt = reader.ReadStringProperty(PROMPT_NAME);
            // Awaiting the rows before ReadParent keeps the read order the same as the write order
            // in ToJson, where the rows come before the parent.
            IEnumerable<NonSelectableListRow> rows = await reader.ReadManyKnown<NonSelectableListRow>(ROWS_NAME, context);
            ListPresentationItemContainer container = new(prompt, rows,
                reader.ReadParent(() => new InteractionItemAbstractConverter().FromJson(reader, context)));

            return new ListPresentationItem(container, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            ListPresentationItem _object = (ListPresentationItem)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(PROMPT_NAME, _object.Prompt);
            // The whole AllRows list is written here. FromJson passes the rows it reads straight
            // into the container.
            await writer.WriteManyKnownAsync(ROWS_NAME, _object.AllRows, context);
            writer.WriteParent(() => new InteractionItemAbstractConverter().ToJson(_object, writer, context));
        }
    }
}
