/*
 * Exposes one grid row as a read-only variable environment, naming variables by each column's
 * output name and reading cells by that column's ordinal.
 */
using Engine.Scripting2;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid;

internal class GridRowEnvironment : IEnvironment<Value>
{
    private readonly GridRow _row;
    private readonly GridColumnCollection _columns;
    public GridRowEnvironment(GridRow row, GridColumnCollection columns)
    {
        _row = row;
        _columns = columns;
    }

    public IEnumerable<string> KnownNames() => _columns.Select(c => c.OutputName);
    public Maybe<Value> Get(string name)
    {
        if (!_columns.TryGetOrdinal(name, out var ordinal))
        {
            // A name with no matching column returns the default Maybe.
            return default;
        }

        return _row[ordinal].ToValue();
    }
}
