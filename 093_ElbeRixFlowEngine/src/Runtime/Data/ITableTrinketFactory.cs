/*
 * Builds a TableTrinket from a reader. The column order comes either from a list of field names or
 * from a row type.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface ITableTrinketFactory
    {
        ValueTask<TableTrinket> CreateTableTrinket(ITableTrinketReader reader, IEnumerable<string> fieldOrder);
        ValueTask<TableTrinket> CreateTableTrinket(ITableTrinketReader reader, IComplexContents rowType);
    }
}
