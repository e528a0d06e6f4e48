/*
 * Converts a ValueListColumn to and from JSON. This converter's version tag comes first, then a
 * parent section in which GridColumnAbstractConverter stores the output name and title. Reading
 * reverses this through ContainerFromJson, and FromJson builds the ValueListColumn from the
 * resulting container and the packing context.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters
{
    public class ValueListColumnTypeConverter : IJsonTypeConverter, IGridColumnConverter
    {
        private const int VERSION = 1;

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // container
            var container = (ValueListColumnContainer)ContainerFromJson(reader, context);

            // real instance
            return new ValueTask<ITypeConvertable>(new ValueListColumn(container, context));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var t = (ValueListColumn)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteParent(() => new GridColumnAbstractConverter().ToJson(t, writer, context));

            return new ValueTask();
        }

        /// <summary>
        /// Returns only the container, so code holding an IGridColumnConverter can read the column
        /// fields without building a ValueListColumn.
        /// </summary>
        public GridColumnContainer ContainerFromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new ValueListColumnContainer(reader.ReadParent(() => new GridColumnAbstractConverter().FromJson(reader, context)));
        }
    }
}
