/*
 * Converts a ListSelectionItem to and from JSON: prompt, auto-show flag, the selectable row
 * collection, the inline option mode and the allow-empty flag, then the InputInteractionItem base
 * fields in the parent section. FromJson reads the version tag and sends versions 1, 2 and 3 to
 * their own readers. ToJson always writes version 3. Versions 1 and 2 lack some keys, so their
 * readers fill the gaps, and an item from them that is saved again gains the full version 3
 * layout.
 */
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class ListSelectionItemTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Only the newest layout is written. FromJsonV1 and FromJsonV2 stay so that items stored
        /// under the older tags can still be read.
        /// </summary>
        private const int VERSION = 3;
        private const string ROWS_NAME = "r";
        private const string PROMPT_NAME = "p";
        private const string AUTO_SHOW_NAME = "a";
        /// <summary>
        /// Only FromJsonV3 reads this key; data from versions 1 and 2 has no such key.
        /// </summary>
        private const string ALLOW_EMPTY = "ae";
        private const string LIST_OPTION_MODE_NAME = "om";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            int version = reader.ReadVersionTag();
            return version switch
            {
                1 => FromJsonV1(reader, context),
                2 => FromJsonV2(reader, context),
                3 => FromJsonV3(reader, context),
                _ => throw new ProgrammerSanityException($"Unknown version {version}"),
            };
        }

        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            string prompt = reader.ReadStringProperty(PROMPT_NAME);
            bool autoShow = reader.ReadBoolProperty(AUTO_SHOW_NAME);
            // The row collection is read as a known object right after the prompt and the flag,
            // which is where ToJson places it.
            SelectableListRowCollection selectableListRowCollection = await reader.ReadKnownObject<SelectableListRowCollection>(ROWS_NAME, context);
            // Version 1 has neither a mode key nor an allow-empty key. The mode becomes Automatic,
            // and the fifth argument is taken from the row collection's Multiselect value.
            ListSelectionItemContainer container = new(prompt, autoShow,
                                                       selectableListRowCollection, 
                                                       Model.UI.ListSelectionInlineOption.Automatic,
                                                       selectableListRowCollection.Multiselect,
                                                       reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context)));

            return new ListSelectionItem(container, context);
        }

        private async ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader, PackingContext context)
        {
            string prompt = reader.ReadStringProperty(PROMPT_NAME);
            bool autoShow = reader.ReadBoolProperty(AUTO_SHOW_NAME);
            SelectableListRowCollection selectableListRowCollection = await reader.ReadKnownObject<SelectableListRowCollection>(ROWS_NAME, context);
            // Version 2 adds the om key, stored as the enum name from InlineOption.ToString. The
            // fifth argument still comes from Multiselect because this version has no ae key.
            ListSelectionItemContainer container = new(prompt, autoShow, 
                                                       selectableListRowCollection, 
                                                       reader.ReadStringProperty(LIST_OPTION_MODE_NAME).ToEnum<Model.UI.ListSelectionInlineOption>(),
                                                       selectableListRowCollection.Multiselect,
                                                       reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context)));

            return new ListSelectionItem(container, context);
        }

        private async ValueTask<ITypeConvertable> FromJsonV3(IJsonReader reader, PackingContext context)
        {
            string prompt = reader.ReadStringProperty(PROMPT_NAME);
            bool autoShow = reader.ReadBoolProperty(AUTO_SHOW_NAME);
            SelectableListRowCollection selectableListRowCollection = await reader.ReadKnownObject<SelectableListRowCollection>(ROWS_NAME, context);
            // Arguments run left to right, so om is read before ae and ae before the parent, the
            // same order in which ToJson writes them.
            ListSelectionItemContainer container = new(prompt, autoShow, 
                                                       selectableListRowCollection, 
                                                       reader.ReadStringProperty(LIST_OPTION_MODE_NAME).ToEnum<Model.UI.ListSelectionInlineOption>(),
                                                       reader.ReadBoolProperty(ALLOW_EMPTY),
                                                       reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context)));

            return new ListSelectionItem(container, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            ListSelectionItem _object = (ListSelectionItem)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(PROMPT_NAME, _object.Prompt);
            writer.WriteBoolProperty(AUTO_SHOW_NAME, _object.AutoShow);
            await writer.WriteKnownObjectAsync(ROWS_NAME, _object.Rows, context);
            writer.WriteStringProperty(LIST_OPTION_MODE_NAME, _object.InlineOption.ToString());
            writer.WriteBoolProperty(ALLOW_EMPTY, _object.AllowEmpty);
            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(_object, writer, context));
        }
    }
}
