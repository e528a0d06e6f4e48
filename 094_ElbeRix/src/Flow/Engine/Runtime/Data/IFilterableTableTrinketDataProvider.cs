/*
 * Table data provider that reads filtered rows, optionally in a given order, through its own
 * reader. CanUseFilter and CanUseOrderBy check a specific filter or ordering against a scope,
 * while SupportsOrdering reports ordering support in general.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface IFilterableTableTrinketDataProvider : ITableTrinketDataProvider
    {
        bool SupportsOrdering { get; }
		ITableTrinketReader GetReader(ICanBeEvaluated filter, IExpressionScope scope, bool exclude, IEnumerable<IOrderByClause> orderByClauses);
		bool CanUseFilter(ICanBeEvaluated filter, IExpressionScope scope);
		bool CanUseOrderBy(IEnumerable<IOrderByClause> orderByClauses, IExpressionScope scope);
    }
}
