/*
 * Internal converter that reads a GridColumnContainer from a JSON reader within a PackingContext.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters
{
    internal interface IGridColumnConverter
    {
        GridColumnContainer ContainerFromJson(IJsonReader reader, PackingContext context);
    }
}
