/*
 * Implements projection, filtering, sorting, grouping and inner joins over table trinkets by
 * reading the rows of a data provider. Each operation opens a reader from the provider and
 * evaluates script expressions against a scope bound to that reader or to a materialised record.
 * Apart from Filter and the plain wildcard Select, which wrap the provider without reading it, the
 * result is buffered into an in-memory provider inside a new TableTrinket. Join chains four steps:
 * SortClauses orients each ON clause to its table, GetSortedTableRows sorts each side by its key
 * values, InnerMatch merge-joins the two sorted streams and Merge flattens each matched pair into
 * one record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
	public static class FullTableScan
	{
		/// <summary>
		/// Projects each source row through the selection expressions, in selection order, and
		/// returns a buffered table whose columns are the selections' output names. With distinct
		/// set, a row is kept only the first time an equal TrinketRow is seen, so equality of
		/// TrinketRow decides what counts as a duplicate.
		/// </summary>
		public static async ValueTask<TableTrinket> Select(ITableTrinketDataProvider provider, IExpressionScope outerScope,
		                                                    IReadOnlyList<TableColumnSelection>
			                                                    selections, bool distinct, bool wildcard,
		                                                    ILiteralAdapter adapter)
		{
			//don't copy anything if not doing anything
			if (wildcard && !distinct && !selections.Any())
			{
				return new TableTrinket(provider);
			}
			
			if (wildcard)
			{
				// Wildcard appends every source field whose name is not already an output name,
				// read as a plain symbol. For example, selections [x AS total] over fields (id,
				// total) become [total, id], because the explicit output name total shadows the
				// field.
				selections = selections.Concat(provider.FieldNames.Where(n => selections.All(s => s.OutputName != n))
				                                       .Select(n => new 
					                                       TableColumnSelection(
						                                       new SymbolEvaluator(n), n))).ToList();
			}
			
		
			var output = new List<TrinketRow>();
			var set = new HashSet<TrinketRow>();
			
			using (var reader = await provider.GetReader())
			{
				// The scope reads values from the reader's current row, so expressions must be
				// evaluated before the next Read.
				var scope = new TableTrinketReaderScope(provider.FieldNames, reader, outerScope);
			
				while (await reader.Read())
				{
					// Selections are awaited one at a time, so the row's values keep the selection
					// order.
					TrinketRow e = new TrinketRow(
						await selections.ToAsyncEnumerable()
						                .SelectAwait<TableColumnSelection, Trinket>(async s =>
							                (await s.Expression.Evaluate(scope, adapter)).AsTrinket().Trinket)
						                .ToArrayAsync());

					// The set only tests for duplicates, while the list keeps the first-seen order
					// of the rows.
					if (distinct)
					{
						if (!set.Contains(e))
						{
							set.Add(e);
							output.Add(e);
						}
					}
					else
					{
						output.Add(e);
					}
				}
			}
			
			return new TableTrinket(new MemoryTableTrinketDataProvider(
				                       selections.Select(s => s.OutputName), output));
		}
		
		public static TableTrinket Filter(ITableTrinketDataProvider provider, TableQuery query)
		{
			return Filter(provider, query.Scope, query.Evaluator, query.AliasOrNull, query.Exclude);
		}
		/// <summary>
		/// Builds a lazy filter: no row is read here, and the predicate runs when the returned
		/// table is read. A row passes when the evaluator's truthiness differs from exclude, so
		/// exclude inverts the test.
		/// </summary>
		public static TableTrinket Filter(ITableTrinketDataProvider provider, IExpressionScope outerScope,
		                                  ICanBeEvaluated evaluator, string aliasOrNull, bool exclude)
		{
			var adapter = TrinketLiteralAdapter.Instance;
			// One memorizing scope wraps the outer scope and is shared by every reader the
			// filtered provider creates.
			var cachingScope = new MemorizingScope(outerScope);

			return
				new TableTrinket(new FilteredTableTrinketDataProvider
					<TableTrinketReaderScope>(provider,
					                          reader => new TableTrinketReaderScope(
						                          provider.FieldNames, reader, cachingScope, aliasOrNull),
					                          async scope =>
						                          ((TrinketValueObject) (await evaluator.Evaluate(
							                          scope, adapter))).IsTruthy == !exclude));
		}
		
		/// <summary>
		/// Loads every record into memory and sorts them by the clauses, the first as the primary
		/// key and each later one breaking ties in turn. The clause list must not be empty, because
		/// First throws on an empty sequence.
		/// </summary>
		public static async Task<TableTrinket> Order(ITableTrinketDataProvider provider,
		                                       IEnumerable<IOrderByClause> orderByClauses)
		{
			var clauses = orderByClauses.ToList();
			var adapter = TrinketLiteralAdapter.Instance;
			using var reader = await provider.GetReader();
			var comparer = new TrinketComparer();
			var records = await reader.ToRecordTrinkets(provider.FieldNames).ToArrayAsync();
			IOrderedAsyncEnumerable<RecordTrinket> ordered = null;

			// Only the first clause chooses OrderBy or OrderByDescending; the remaining clauses
			// chain on through ThenBy or ThenByDescending.
			if (clauses.First().Descending)
			{
				ordered = records.ToAsyncEnumerable()
										   .OrderByDescending<RecordTrinket, Trinket>
											   (async (r, _) => ThrowIfNotATrinket(
												   await clauses.First().Evaluator.Evaluate(
													   new RecordTrinketScope(r, null), adapter)), comparer);
			}
			else
			{
				ordered = records.ToAsyncEnumerable()
										   .OrderBy<RecordTrinket, Trinket>
											   (async (r, _) => ThrowIfNotATrinket(
												   await clauses.First().Evaluator.Evaluate(
													   new RecordTrinketScope(r, null), adapter)), comparer);
			}

			// Each lambda captures its own clause variable, so every tie-breaker evaluates its own
			// expression.
			foreach (var clause in clauses.Skip(1))
			{
				if (clause.Descending)
				{
					ordered =ordered.ThenByDescending(
						async (r, _) => ThrowIfNotATrinket(
							await clause.Evaluator
							            .Evaluate(new RecordTrinketScope(r, null), adapter)), comparer);
				}
				else
				{
					ordered = ordered.ThenBy(
						async (r, _) => ThrowIfNotATrinket(
							await clause.Evaluator.Evaluate(new RecordTrinketScope(r, null),
							                                adapter)), comparer);
				}
			}

			// The sort runs here, while the key lambdas evaluate each expression against a scope
			// over a single record, with no outer scope.
			var orderedList = await ordered.ToListAsync();

			using var sortedReader = new RecordTrinketEnumerableReader(orderedList, provider.FieldNames);

			return new TableTrinket(await MemoryTableTrinketDataProvider.FromReader(sortedReader, provider.FieldNames));
		}

		/// <summary>
		/// Turns a non-trinket result, such as an expression that yields no value, into an
		/// exception, so the sort never compares non-values.
		/// </summary>
		private static Trinket ThrowIfNotATrinket(IValue value)
		{
			if (!value.IsTrinket()) throw new Exception("Expression does not return a value.");
			return value.AsTrinket().Trinket;
		}
		
		/// <summary>
		/// Groups rows by the values of the key expressions and emits one record per group. That
		/// record holds each key alias and, for every other field, a nested one-column table of
		/// that field's values within the group.
		/// </summary>
		public static async ValueTask<TableTrinket> GroupBy(ITableTrinketDataProvider tableProvider,
		                                                    IExpressionScope outerScope,
		                                                    IEnumerable<GroupByKey> clauses)
		{
			var keys       = clauses.Select(x => x.Alias).ToList();
			var comparer   = new TrinketListComparer();
			using var reader = await tableProvider.GetReader();
			var scope    = new TableTrinketReaderScope(tableProvider.FieldNames, reader, outerScope);
			var adapter    = new TrinketLiteralAdapter();

			// Keys are evaluated through the reader-bound scope, not through the row argument, so
			// they see the reader's current row at the moment that row is produced.
			async ValueTask<(List<Trinket>, RecordTrinket)> 
				evaluateKeys(RecordTrinket row) =>
				(await clauses.ToAsyncEnumerable()
				              .SelectAwait<GroupByKey, Trinket>(async s => (await s.Source.Evaluate(scope, adapter)).AsTrinket().Trinket)
				              .ToListAsync(), row);

			// Key lists are compared element by element by TrinketListComparer, so groups form on
			// equal value tuples.
			var grouping = reader.ToRecordTrinkets(tableProvider.FieldNames)
			                     .SelectAwait(evaluateKeys).GroupBy(
				                     x => x.Item1, x => x.Item2, comparer);

			var worked = GetRowsFromGrouping(keys, grouping, tableProvider.FieldNames);
			// Result columns are the aliases followed by the source fields, with a field that
			// shares an alias's name listed once.
			var resultingFieldsNames = keys.Concat(tableProvider.FieldNames).Distinct().ToList();

			var list = await worked.ToListAsync();

			using var sortedReader =
				new RecordTrinketEnumerableReader(list, resultingFieldsNames);

			return new TableTrinket(await MemoryTableTrinketDataProvider.FromReader(sortedReader, resultingFieldsNames));
		}

		/// <summary>
		/// For rows {a:1,b:x} and {a:1,b:y} grouped by alias a, this yields one record {a:1,
		/// b:table(value: x, y)}.
		/// </summary>
		private static async IAsyncEnumerable<RecordTrinket> GetRowsFromGrouping(ICollection<string> chosenKeys,
		                                                                         IAsyncEnumerable<IGrouping<List<Trinket>, RecordTrinket>> groups,
		                                                                         IEnumerable<string> fieldNames)
		{
			// Fields named like a key alias become neither nested tables nor duplicate keys.
			var tableNames     = fieldNames.Where(x => !chosenKeys.Contains(x))
			                                .Select(x => x).ToHashSet();

			await foreach (var group in groups)
			{
				var bt = chosenKeys.Select((x, i) => new KeyValuePair<string, Trinket>(x, group.Key[i]));

				// Flattens the group's records into (field, value) pairs for the non-key fields,
				// then regroups those pairs by field name.
				var rt = group.ToAsyncEnumerable()
				         .SelectMany(@record => @record.Keys.Where(x => tableNames.Contains(x))
				                                .Select(x => (x, @record[x])).ToAsyncEnumerable());

				var rt2 = rt.GroupBy(pair => pair.Item1, pair => pair.Item2);
				var rt3 =
					rt2.SelectAwait(async x =>
					{
						var a = x.Key;
						var b = await CreateValueTableTrinket(x.ToAsyncEnumerable());

						return new KeyValuePair<string, Trinket>(a, b);
					});
				var kv = bt.ToAsyncEnumerable()
				           .Concat(rt3);
				
				// Aliases and non-key fields are disjoint, but a repeated alias would give
				// ToDictionaryAsync a duplicate key and throw.
				var d = await kv.ToDictionaryAsync(x => x.Key, x => x.Value);
				yield return new RecordTrinket(d);
			}
		}

		/// <summary>
		/// Wraps a sequence of values in a one-column table whose single column is named "value",
		/// keeping the order of the values.
		/// </summary>
		private static async ValueTask<TableTrinket> CreateValueTableTrinket(IAsyncEnumerable<Trinket> trinkets)
		{
			var records = await trinkets
			                    .Select(x => new KeyValuePair<string, Trinket>("value", x))
			                    .Select(x => new RecordTrinket(x.Yield())).ToListAsync();
			
			using var tableReader = new RecordTrinketEnumerableReader(records, "value".Yield());

			return new TableTrinket(await MemoryTableTrinketDataProvider.FromReader(tableReader, "value".Yield()));
		}
		
		/// <summary>
		/// Inner-joins two tables on equality of the ON clause expressions. Left rows keep their
		/// field names, the right-side join columns are dropped, and each remaining right column is
		/// prefixed with underscores until its name is unique.
		/// </summary>
		public static async Task<TableTrinket> Join(ITableTrinketDataProvider tableProvider,
		                                            string? alias,
		                                            ITableTrinketDataProvider otherTableProvider,
		                                            string? otherAlias,
		                                            IExpressionScope outerScope,
		                                            IEnumerable<JoinOnClause> clauses)
		{
			var (leftClauses, rightClauses) = SortClauses(tableProvider, alias, otherTableProvider, otherAlias, clauses);
			
			using var leftReader         = await tableProvider.GetReader();
			var leftSortedRows = GetSortedTableRows(leftReader, tableProvider, outerScope,
				                                        leftClauses,
				                                        alias);
			using var rightReader        = await otherTableProvider.GetReader();
			
			var rightSortedRows = GetSortedTableRows(rightReader, otherTableProvider,
				                                         outerScope, rightClauses, otherAlias);
			
			// Names the right-side join columns: for alias.member the member name, otherwise the
			// expression's first symbol.
			var rightNames = rightClauses.Select(x =>
			{
				if (otherAlias is not null && x.AllSymbols.First() == otherAlias)
				{
					return ((DotAccessorNode) x.ChildNodes.First(n => n is DotAccessorNode)).MemberName;
				}
				return x.AllSymbols.First();
			}).ToHashSet();
			
			var joinedTable = Merge(InnerMatch(leftSortedRows, rightSortedRows), rightNames);

			var resultingFieldsNames = tableProvider.FieldNames.ToHashSet();

			// For example, with left (id, name), right (id, name, age) and ON id, the result
			// columns are id, name, _name and age. Merge applies the same renaming to each row.
			foreach (var col in otherTableProvider.FieldNames.Where(x => !rightNames.Contains(x)))
			{
				var other = col;

				while (resultingFieldsNames.Contains(other)) other = "_" + other;

				resultingFieldsNames.Add(other);
			}

			var list = await joinedTable.ToListAsync();

			using var sortedReader =
				new RecordTrinketEnumerableReader(list, resultingFieldsNames);

			return new TableTrinket(await MemoryTableTrinketDataProvider.FromReader(sortedReader, resultingFieldsNames));
		}

		/// <summary>
		/// Orients each ON clause so that the left list holds expressions over the first table. A
		/// clause is kept as written only when its left side uses only left-table fields or alias
		/// and its right side uses only right-table fields or alias; in every other case the two
		/// sides are swapped without further checks.
		/// </summary>
		private static (List<ExpressionNode> leftClauses, List<ExpressionNode> rightClauses) SortClauses(ITableTrinketDataProvider tableProvider,
		                                          string? alias,
		                                          ITableTrinketDataProvider otherTableProvider,
		                                          string? otherAlias,
		                                          IEnumerable<JoinOnClause> clauses)
		{
			var newLeftClauses = new List<ExpressionNode>();
			var rightClauses = new List<ExpressionNode>();
			var leftFields = tableProvider.FieldNames.ToHashSet();
			var rightFields = otherTableProvider.FieldNames.ToHashSet();
			
			foreach (var clause in clauses)
			{
				var a = clause.Left.AllSymbols;
				var b = clause.Right.AllSymbols;
				
				if (a.All(x => leftFields.Contains(x) || alias is not null && alias == x))
				{
					if (b.All(x => rightFields.Contains(x) || otherAlias is not null && otherAlias == x))
					{
						newLeftClauses.Add(clause.Left);
						rightClauses.Add(clause.Right);
					}
					else
					{
						newLeftClauses.Add(clause.Right);
						rightClauses.Add(clause.Left);
					}
				}
				else
				{
					newLeftClauses.Add(clause.Right);
					rightClauses.Add(clause.Left);
				}
			}

			return (newLeftClauses, rightClauses);
		}

		/// <summary>
		/// Pairs each row with its evaluated key list and sorts ascending by that list. Keys are
		/// read through the reader-bound scope, so each is evaluated while its row is current, and
		/// the sort buffers the whole side when first enumerated.
		/// </summary>
		private static IAsyncEnumerable<(List<Trinket> Trinkets, RecordTrinket Row)> GetSortedTableRows(ITableTrinketReader reader, 
		                                                             ITableTrinketDataProvider provider,
		                                                             IExpressionScope outerScope,
		                                                             IEnumerable<ExpressionNode> clauses,
		                                                             string? alias)
		{
			var adapter = new TrinketLiteralAdapter();
			var scope = new TableTrinketReaderScope(provider.FieldNames, reader, outerScope, alias);
			
			async ValueTask<(List<Trinket>, RecordTrinket)>
				evaluateKeys(RecordTrinket row) =>
				(await clauses.ToAsyncEnumerable()
				              .SelectAwait(async s => (await s.Evaluate(scope, adapter)).AsTrinket().Trinket)
				              .ToListAsync(), row);
			
			return reader.ToRecordTrinkets(provider.FieldNames)
			             .SelectAwait(evaluateKeys).OrderBy(x => x.Item1, TrinketSequenceComparer.Default);
		}
		
		/// <summary>
		/// Merge join over two streams sorted ascending by key. It relies on the comparer returning
		/// exactly -1, 0 or 1 and on Current becoming default once a stream is exhausted.
		/// </summary>
		private static async IAsyncEnumerable<(RecordTrinket Left, RecordTrinket Right)> InnerMatch
			(IAsyncEnumerable<(List<Trinket> Trinkets, RecordTrinket Row)> left,
			 IAsyncEnumerable<(List<Trinket> Trinkets, RecordTrinket Row)> right)
		{
			var leftReader = left.GetAsyncEnumerator();
			var rightReader = right.GetAsyncEnumerator();

			// Any starting value other than 0 or -1 makes the first pass advance the right stream.
			var leftInRightRange = 42;
			var leftLoaded = false;
			
			// leftLoaded means the previous pass already moved the left stream onto an unconsumed
			// row, so it must not be advanced again.
			while (leftLoaded || await leftReader.MoveNextAsync())
			{
				if (leftLoaded) leftLoaded = false;
				

				// After a -1 result the right row is still unmatched and larger, so only the left
				// side moves. For example, left keys [1,2,2,3] and right keys [2,2,4] yield the
				// four pairs of the two left 2s with the two right 2s.
				if (leftInRightRange != 0 && leftInRightRange != -1)
				{
					if (!await rightReader.MoveNextAsync()) yield break;
				}
				
				(List<Trinket> Trinkets, RecordTrinket Row) save;
				
				leftInRightRange = TrinketSequenceComparer.Default.Compare(leftReader.Current.Trinkets, rightReader.Current.Trinkets); 

				// Left is larger: skip right rows until one reaches or passes the left key.
				if (leftInRightRange == 1)
				{
					while (await rightReader.MoveNextAsync())
					{
						leftInRightRange = TrinketSequenceComparer.Default.Compare(leftReader.Current.Trinkets,
						                                                            rightReader.Current.Trinkets);
						if (leftInRightRange != 1) break;
					}

					if (rightReader.Current.Trinkets is null) //right exhausted
					{
						yield break;
					}
				}

				// Equal keys: emit the pair and gather the whole run of equal right rows, so that
				// later equal left rows can pair with every one of them.
				if (leftInRightRange == 0)
				{
					save = rightReader.Current;
					var run = new List<RecordTrinket> { save.Row };

					yield return new (leftReader.Current.Row, rightReader.Current.Row);

					while (await rightReader.MoveNextAsync())
					{
						leftInRightRange = TrinketSequenceComparer.Default.Compare(leftReader.Current.Trinkets, rightReader.Current.Trinkets);

						if (leftInRightRange != 0) break;

						run.Add(rightReader.Current.Row);
						yield return new (leftReader.Current.Row, rightReader.Current.Row);
					}

					// A null row here means the right side ran out during the equal run, so
					// remaining left rows can only pair with the saved right rows before the loop
					// ends.
					if (rightReader.Current.Row is null)
					{
						while (await leftReader.MoveNextAsync())
						{
							leftInRightRange = TrinketSequenceComparer.Default.Compare(leftReader.Current.Trinkets,
							                                                           save.Trinkets);

							if (leftInRightRange != 0) break;

							foreach (var row in run) yield return new(leftReader.Current.Row, row);
						}
					}
					else if (leftInRightRange == -1)
					{
						// The right side is now past the run: each following left row with the
						// same key pairs with the saved run, and the first different left row is
						// kept for the next pass.
						while (await leftReader.MoveNextAsync())
						{
							if (TrinketSequenceComparer.Default.Compare(leftReader.Current.Trinkets,
							                                            save.Trinkets) == 0)
							{
								foreach (var row in run) yield return new(leftReader.Current.Row, row);
							}
							else
							{
								break;
							}
						}

						leftLoaded = !(leftReader.Current.Trinkets is null);
					}

					save           = default;
				}
			}
		}

		/// <summary>
		/// Combines each matched pair into one record: all left fields, then the right fields
		/// outside rightNames, renamed with leading underscores while the name is taken. The rename
		/// map is built from the first pair and reused, so every right row must have the same
		/// fields as the first.
		/// </summary>
		private static async IAsyncEnumerable<RecordTrinket> Merge(IAsyncEnumerable<(RecordTrinket Left, RecordTrinket
			                                                         Right)> rows, ICollection<string> rightNames) {
			var count = -1;
			Dictionary<string, string> dict = null;

			await foreach (var x in rows)
			{
				var (left, right) = (x.Left, x.Right);

				// After the first row, count sizes each new dictionary to the final column count.
				var columns = count > 0
					              ? new Dictionary<string, Trinket>(count)
					              : new Dictionary<string, Trinket>();

				foreach (var field in left.Keys)
					columns.Add(field, left[field]);

				if (dict is null)
				{
					dict = new Dictionary<string, string>();
					
					foreach (var field in right.Keys.Where(x => !rightNames.Contains(x)))
					{
						var key = field;

						while (columns.ContainsKey(key)) key = "_" + key;

						columns.Add(key, right[field]);
						dict.Add(key, field);
					}

					count = columns.Keys.Count;
				}
				else
				{
					foreach (var pair in dict) columns.Add(pair.Key, right[pair.Value]);
				}

				yield return new RecordTrinket(columns, true);
			}
		}
	}
}
