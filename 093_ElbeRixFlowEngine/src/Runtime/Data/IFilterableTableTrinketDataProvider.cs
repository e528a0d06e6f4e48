/*
 * Table data provider that can also read rows through a filter expression, optionally excluding
 * matches, in a given order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface IFilterableTableTrinketDataProvider : ITableTrinketDataProvider
    {
        bool SupportsOrdering { get; }
        /// <summary>
        /// The new keyword hides the parameterless base GetReader. CanUseFilter and CanUseOrderBy
        /// let a caller test a filter or an ordering against a scope before asking for a reader.
        /// </summary>
        new Task<ITableTrinketReader> GetReader(ICanBeEvaluated filter, IExpressionScope scope, bool exclude, IEnumerable<IOrderByClause> orderByClauses);
        Task<bool> CanUseFilter(ICanBeEvaluated filter, IExpressionScope scope);
        Task<bool> CanUseOrderBy(IEnumerable<IOrderByClause>  orderByClauses, IExpressionScope scope);
    }
}
