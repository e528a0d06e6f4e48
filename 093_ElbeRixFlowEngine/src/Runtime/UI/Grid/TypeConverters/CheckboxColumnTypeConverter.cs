/*
 * Converts checkbox columns to and from JSON. Writing puts a version tag first, then the shared
 * grid column data from GridColumnAbstractConverter inside a parent section. Reading checks the
 * same tag and reads that parent section in the same order, then wraps the result in a
 * CheckboxColumnContainer and builds the column from it.
 */
using System.Threading.Tasks;

using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters
{
    public class CheckboxColumnTypeConverter : IJsonTypeConverter, IGridColumnConverter
    {
        /// <summary>
        /// The reader asserts this exact number, so a change to the written layout must change it
        /// on both sides.
        /// </summary>
        private const int VERSION = 1;

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            return new ValueTask<ITypeConvertable>(new CheckboxColumn(
                (Containers.CheckboxColumnContainer)ContainerFromJson(reader, context),
                context));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var checkboxColumn = (CheckboxColumn)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteParent(() => new GridColumnAbstractConverter().ToJson(checkboxColumn, writer, context));
            // Writing finishes synchronously, so a completed ValueTask is returned.
            return default;
        }

        public Containers.GridColumnContainer ContainerFromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            return new Containers.CheckboxColumnContainer(
                reader.ReadParent(() => new GridColumnAbstractConverter().FromJson(reader, context)));
        }
    }
}
