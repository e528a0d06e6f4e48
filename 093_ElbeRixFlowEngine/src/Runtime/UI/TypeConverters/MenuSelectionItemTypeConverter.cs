/*
 * Converts a MenuSelectionItem to and from JSON: prompt, menu rows, selected index and initial
 * selected index, then the InputInteractionItem base fields in the parent section. FromJson reads
 * the version tag and dispatches to the reader for version 1 or 2, while ToJson always writes
 * version 2. Both indices are stored as invariant-culture strings, so 3 is written as "3" whatever
 * the current culture.
 */
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class MenuSelectionItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 2;
        private const string PROMPT_NAME = "p";
        private const string ROWS_NAME = "r";
        private const string SELECTED_INDEX_NAME = "s";
        private const string INITIAL_SELECTED_INDEX_NAME = "i";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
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
            string prompt = reader.ReadStringProperty(PROMPT_NAME);
            IEnumerable<MenuRow> rows = await reader.ReadManyKnown<MenuRow>(ROWS_NAME, context);

            // Version 1 has no i key, so the initial selected index is set to 0 and only the
            // selected index comes from s. For example, stored s "2" gives selected 2 and initial
            // 0.
            MenuSelectionItemContainer container = new(prompt, rows, int.Parse(reader.ReadStringProperty(SELECTED_INDEX_NAME), CultureInfo.InvariantCulture), 0, 
                                                     reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context)));

            return new MenuSelectionItem(container, context);
        }

        private async ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader, PackingContext context)
        {
            string prompt = reader.ReadStringProperty(PROMPT_NAME);
            IEnumerable<MenuRow> rows = await reader.ReadManyKnown<MenuRow>(ROWS_NAME, context);

            // Version 2 parses both s and i. int.Parse throws if either text is not a whole number
            // within int range.
            MenuSelectionItemContainer container = new(prompt, rows, int.Parse(reader.ReadStringProperty(SELECTED_INDEX_NAME), CultureInfo.InvariantCulture),
                                                     int.Parse(reader.ReadStringProperty(INITIAL_SELECTED_INDEX_NAME), CultureInfo.InvariantCulture), 
                                                     reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context)));

            return new MenuSelectionItem(container, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            MenuSelectionItem _object = (MenuSelectionItem)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(PROMPT_NAME, _object.Prompt);
            await writer.WriteManyKnownAsync(ROWS_NAME, _object.Rows, context);
            // The indices are written after the rows and before the parent, s then i, which is the
            // order FromJsonV2 reads them.
            writer.WriteStringProperty(SELECTED_INDEX_NAME, _object.SelectedIndex.ToString(CultureInfo.InvariantCulture));
            writer.WriteStringProperty(INITIAL_SELECTED_INDEX_NAME, _object.InitialSelectedIndex.ToString(CultureInfo.InvariantCulture));
            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(_object, writer, context));
        }
    }
}
