/*
 * Converts a ComputedColumn to JSON as its own version tag, followed by a parent section with the
 * shared column fields, which GridColumnAbstractConverter writes under its own tag. Reading goes
 * through ContainerFromJson, and FromJson builds the column from that container and the packing
 * context.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters
{
    public class ComputedColumnTypeConverter : IJsonTypeConverter, IGridColumnConverter
    {
        private const int VERSION = 1;

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // container
            var container = (ComputedColumnContainer)ContainerFromJson(reader, context);

            // real instance
            return new ValueTask<ITypeConvertable>(new ComputedColumn(container, context));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var t = (ComputedColumn)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteParent(() => new GridColumnAbstractConverter().ToJson(t, writer, context));

            return new ValueTask();
        }

        /// <summary>
        /// Reads in the order ToJson wrote: the outer version tag first, then the parent section.
        /// It returns only the container, so callers through IGridColumnConverter get the column
        /// fields without building a column.
        /// </summary>
        public GridColumnContainer ContainerFromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new ComputedColumnContainer(reader.ReadParent(() => new GridColumnAbstractConverter().FromJson(reader, context)));
        }
    }
}
