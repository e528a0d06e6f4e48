/*
 * Reads and writes a file gallery item as version 1 JSON. ToJson writes the prompt, the auto-show
 * flag, the row group, the file references, the initial file ids, the upload size and finally the
 * parent input-interaction section. FromJson reads them back in that same order. Its last three
 * reads happen inside the constructor call and rely on C# evaluating arguments from left to right.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class FileGalleryItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string PROMPT_NAME = "p";
        private const string VALUE_NAME = "v";
        private const string INIT_FILE_IDS_NAME = "i";
        private const string UPLOAD_SIZE_NAME = "u";
        private const string AUTO_SHOW_NAME = "a";
        private const string ROWS_NAME = "r";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Only version 1 is expected here; no other version tags are handled.
            reader.AssertVersionTag(VERSION);

            string prompt = reader.ReadStringProperty(PROMPT_NAME);
            bool autoShow = reader.ReadBoolProperty(AUTO_SHOW_NAME);
            FileReferenceRowGroup rowGroup = await reader.ReadKnownObject<FileReferenceRowGroup>(ROWS_NAME, context);
            var fileReferences = await reader.ReadManyKnown<FileReference>(VALUE_NAME, context);

            // The initial ids, the upload size and the parent section are read as constructor
            // arguments. Because C# evaluates arguments left to right, they are read in the order
            // ToJson writes them, and moving an argument would change the read order.
            return new FileGalleryItem(
                new FileGalleryItemContainer(prompt, autoShow, rowGroup, fileReferences,
                                             reader.ReadStringArrayProperty(INIT_FILE_IDS_NAME).Select(Guid.Parse), 
                                             reader.ReadStringProperty(UPLOAD_SIZE_NAME).ToEnum<ImageSizeMode>(), 
                                             reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var item = (FileGalleryItem)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(PROMPT_NAME, item.Prompt);
            writer.WriteBoolProperty(AUTO_SHOW_NAME, item.AutoShow);
            await writer.WriteKnownObjectAsync(ROWS_NAME, item.FileReferenceRowGroup, context);
            await writer.WriteManyKnownAsync(VALUE_NAME, item.Value, context);
            // Each Guid is written with ToString and parsed back with Guid.Parse on read.
            writer.WriteStringArrayProperty(INIT_FILE_IDS_NAME, item.InitialFileTrasureIdentites.Select(id => id.ToString()).ToArray());
            // The enum is stored as the text that ToString produces and is turned back with ToEnum
            // when read.
            writer.WriteStringProperty(UPLOAD_SIZE_NAME, item.UploadImageSize.ToString());
            // The parent section is written last, which is where FromJson reads it.
            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(item, writer, context));
        }
    }
}
