/*
 * Reads and writes a group of file reference rows as version 1 JSON holding a single list. Each
 * row in the list is handled as a known object through the packing context.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class FileReferenceRowGroupTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string GROUPS = "g";
        /// <summary>
        /// Reads the row list and wraps it in a container to build the group.
        /// </summary>
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var groups = await reader.ReadManyKnown<FileReferenceRow>(GROUPS, context);

            return new FileReferenceRowGroup(
                new FileReferenceRowGroupContainer(groups),
                context);
        }

        /// <summary>
        /// Writes the version tag, then the group's FileReferenceRows under the same key that
        /// FromJson reads.
        /// </summary>
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var fileReferenceRowGroup = (FileReferenceRowGroup)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteManyKnownAsync(GROUPS, fileReferenceRowGroup.FileReferenceRows, context);
        }
    }
}
