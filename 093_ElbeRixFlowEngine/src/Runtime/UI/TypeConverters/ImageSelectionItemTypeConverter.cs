/*
 * Reads and writes an image selection item as version 1 JSON: the prompt, the selected indices
 * stored as strings, and then the input-interaction parent section. FromJson builds the item
 * through the asynchronous ImageSelectionItem.Create.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class ImageSelectionItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string PROMPT_PROPERTY_NAME = "p";
        private const string SELECTED_ITEMS_NAME = "s";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {   
            reader.AssertVersionTag(VERSION);
            
            // The three reads are constructor arguments and are evaluated left to right, so the
            // prompt, the indices and the parent section are read in the order ToJson writes them.
            return await ImageSelectionItem.Create(
                new ImageSelectionItemContainer(
                    reader.ReadStringProperty(PROMPT_PROPERTY_NAME),
                    reader.ReadStringArrayProperty(SELECTED_ITEMS_NAME).Select(int.Parse),
                    reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))),
            context);
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var imageSelectionItem = (ImageSelectionItem)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(PROMPT_PROPERTY_NAME, imageSelectionItem.Prompt);
            // Each index is written as the string from int.ToString, the form that int.Parse reads
            // back.
            writer.WriteStringArrayProperty(SELECTED_ITEMS_NAME, imageSelectionItem.SelectedIndices.Select(i => i.ToString()).ToArray());
            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(imageSelectionItem, writer, context));

            return new ValueTask();
        }
    }
}
