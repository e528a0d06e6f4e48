/*
 * Applies a filter expression to a filterable table provider, either by letting the provider
 * filter itself or by falling back to a full scan. GetReader and GetOrderedReader both try the
 * provider's native path first, checking CanUseFilter or CanUseOrderBy. GetCardinality reads
 * through the filtered reader, so its count reflects the filter.
 */
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	class SelfFilteredTableTrinketDataProvider : SecondaryTableTrinketDataProvider
	{
		private readonly IFilterableTableTrinketDataProvider _provider;
		private readonly ICanBeEvaluated _evaluator;
		private readonly IExpressionScope _scope;
		/// <summary>
		/// Passed through as the exclude flag to both the provider and the full-scan filter.
		/// </summary>
		private readonly bool _exclude;

		public SelfFilteredTableTrinketDataProvider(IFilterableTableTrinketDataProvider provider, ICanBeEvaluated evaluator, IExpressionScope scope, bool exclude)
			: base(provider)
		{
			_provider = provider;
			_evaluator = evaluator;
			_scope = scope;
			_exclude = exclude;
		}

		public override int GetDepth()
		{
			// Counts wrappers down the chain: over a plain provider this is 1, and over one
			// wrapper of depth 1 it is 2.
			if (!(Inner is SecondaryTableTrinketDataProvider inner)) return 1;
			return inner.GetDepth() + 1;
		}

		public static SelfFilteredTableTrinketDataProvider NoFilter(IFilterableTableTrinketDataProvider provider)
		{
			// Builds a wrapper with an empty expression and an empty scope. _exclude keeps its
			// default of false.
			return new SelfFilteredTableTrinketDataProvider(provider);
		}

		private SelfFilteredTableTrinketDataProvider(IFilterableTableTrinketDataProvider provider)
			: base(provider)
		{
			_provider = provider;
			_evaluator = new FlowScriptExpression("").Evaluator;
			_scope = new EmptyScope(true);
		}

		public override async ValueTask<ITableTrinketReader> GetReader()
		{
			// Prefers the provider's own filtering and passes no ordering clauses. Otherwise it
			// falls back to a full table scan with the same expression and scope.
			if (await _provider.CanUseFilter(_evaluator, _scope))
				return await _provider.GetReader(_evaluator, _scope, _exclude, Enumerable.Empty<IOrderByClause>());
			return await FullTableScan.Filter(_provider, _scope, _evaluator, null, _exclude).GetReader();
		}

		internal async ValueTask<ITableTrinketReader> GetOrderedReader(IReadOnlyList<IOrderByClause> orderByClauses)
		{
			// Native ordering is used only when the provider accepts these clauses in this scope.
			if (await _provider.CanUseOrderBy(orderByClauses, _scope))
				return await _provider.GetReader(_evaluator, _scope, _exclude, orderByClauses);
			
			// Ordering falls back to a full in-memory sort over this provider's filtered rows.
			return await (await FullTableScan.Order(this, orderByClauses)).GetReader();
		}

		public override async ValueTask<int> GetCardinality()
		{
			// Counts by reading every filtered row, instead of forwarding to the inner provider's
			// cardinality, and disposes the reader when finished.
			using (var reader = await GetReader())
			{
				var count = 0;
				while (await reader.Read())
				{
					count++;
				}

				return count;
			}
		}
		
		public bool SupportsOrdering => _provider.SupportsOrdering;
	}
}
