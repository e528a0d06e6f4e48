/*
 * Builds a TableTrinket from a reader, with the column layout given either as an ordered list of
 * field names or as a row type.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface ITableTrinketFactory
    {
        TableTrinket CreateTableTrinket(ITableTrinketReader reader, IEnumerable<string> fieldOrder);
        TableTrinket CreateTableTrinket(ITableTrinketReader reader, IComplexContents rowType);
    }
}
