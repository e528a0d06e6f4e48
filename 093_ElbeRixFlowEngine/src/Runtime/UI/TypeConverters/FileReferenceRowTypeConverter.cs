/*
 * Reads and writes one row of file references as version 1 JSON. The row's group text is stored
 * first, followed by its list of file references, which are written through the packing context.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class FileReferenceRowTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string GROUP_TEXT = "g";
        private const string VALUE = "v";

        /// <summary>
        /// Reads the group text and then the references, the same order ToJson uses, and builds the
        /// row from a container.
        /// </summary>
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            string groupText = reader.ReadStringProperty(GROUP_TEXT);
            var references = await reader.ReadManyKnown<FileReference>(VALUE, context);

            return new FileReferenceRow(
                new FileReferenceRowContainer(groupText, references),
                context);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other type. The text is written before the
        /// reference list.
        /// </summary>
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var fileReferenceRow = (FileReferenceRow)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(GROUP_TEXT, fileReferenceRow.GroupText);
            await writer.WriteManyKnownAsync(VALUE, fileReferenceRow.FileReferences, context);
        }
    }
}
