using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
    /// <summary>
    /// Static helpers that filter or sort a table by evaluating a compiled expression against each
    /// row.
    /// </summary>
    public static class FullTableScan
    {
        /// <summary>
        /// Convenience overload that unpacks the query's scope, evaluator, alias and exclude flag
        /// and passes them to the full Filter method.
        /// </summary>
        public static TableTrinket Filter(ITableTrinketDataProvider provider, TableQuery query)
        {
            return Filter(provider, query.Scope, query.Evaluator, query.AliasOrNull, query.Exclude);
        }

        /// <summary>
        /// Builds the result around a filtered provider. The provider gets a factory that wraps a
        /// row reader in a row scope, and a predicate that decides whether that row is kept. The
        /// returned table holds that provider.
        /// </summary>
        public static TableTrinket Filter(ITableTrinketDataProvider provider,
                                          IExpressionScope outerScope,
                                          ICanBeEvaluated evaluator,
                                          string aliasOrNull,
                                          bool exclude)
        {
            TrinketLiteralAdapter adapter = new TrinketLiteralAdapter();
            // One caching scope is shared by every row scope the factory creates, so any outer
            // variable it memorizes is resolved once for this whole Filter call, not once per row.
            var cachingScope = new MemorizingScope(outerScope);

            var filteredProvider =
                new FilteredTableTrinketDataProvider<TableTrinketReaderScope>(
                    provider,
                    reader => new TableTrinketReaderScope(provider.FieldNames, reader, cachingScope, aliasOrNull),
                    scope => ((TrinketValueObject)evaluator.Evaluate(scope, adapter)).IsTruthy != exclude);

            return new TableTrinket(filteredProvider);
        }

        /// <summary>
        /// Sorts by loading every row into memory and ordering them with LINQ. The result is copied
        /// into a new in-memory table. An empty clause list makes First() throw
        /// InvalidOperationException.
        /// </summary>
        public static TableTrinket Order(ITableTrinketDataProvider provider, IEnumerable<IOrderByClause> orderByClauses)
        {
            var clauses = orderByClauses.ToList();

            var adapter = new TrinketLiteralAdapter();

            using (var reader = provider.GetReader())
            {
                var comparer = new TrinketComparer();

                // The rows are materialized before the reader is disposed at the end of the using
                // block. Every later ordering step works on this array.
                RecordTrinket[] all = reader.ToRecordTrinkets(provider.FieldNames).ToArray();
                IOrderedEnumerable<RecordTrinket> e;

                // first one is either descending or ascending
                if (clauses.First().Descending)
                {
                    // The row scope has no parent scope, so an ordering expression is evaluated
                    // against the row's own fields only. Non-value results are rejected by
                    // ThrowIfNotATrinket.
                    e = all.OrderByDescending(r => ThrowIfNotATrinket(clauses.First().Evaluator.Evaluate(new RecordTrinketScope(r, null), adapter)), comparer);
                }
                else
                {
                    e = all.OrderBy(r => ThrowIfNotATrinket(clauses.First().Evaluator.Evaluate(new RecordTrinketScope(r, null), adapter)), comparer);
                }

                // all subsequent clauses are secondary, if we have more than just one clause.
                foreach (var clause in clauses.Skip(1))
                {
                    if (clause.Descending)
                    {
                        e = e.ThenByDescending(r => ThrowIfNotATrinket(clause.Evaluator.Evaluate(new RecordTrinketScope(r, null), adapter)), comparer);
                    }
                    else
                    {
                        e = e.ThenBy(r => ThrowIfNotATrinket(clause.Evaluator.Evaluate(new RecordTrinketScope(r, null), adapter)), comparer);
                    }
                }

                // LINQ ordering is deferred, so the sort and all key evaluations actually run when
                // FromReader enumerates this reader. That happens inside both using blocks, before
                // anything is disposed.
                using (var orderedReader = new RecordTrinketEnumerableReader(e, provider.FieldNames))
                {
                    return new TableTrinket(MemoryTableTrinketDataProvider.FromReader(orderedReader, provider.FieldNames));
                }
            }
        }

        /// <summary>
        /// Unwraps an expression result into the raw Trinket used as a sort key, and throws if the
        /// result is not a trinket value.
        /// </summary>
        private static Trinket ThrowIfNotATrinket(IValue value)
        {
            if (value.IsTrinket() == false)
                throw new Exception("Expression does not return a value.");

            return value.AsTrinket().Trinket;
        }
    }

    /// <summary>
    /// Wraps an outer scope and remembers memorized trinket values by symbol. Non-trinket values,
    /// and trinkets that TrinketMemorizer declines, are returned as resolved and looked up again on
    /// every call.
    /// </summary>
    internal class MemorizingScope : IExpressionScope
    {
        private readonly Dictionary<string, TrinketValueObject> _cache = new Dictionary<string, TrinketValueObject>();
        private readonly IExpressionScope _outer;

        public MemorizingScope(IExpressionScope outer)
        {
            _outer = outer;
        }

        /// <summary>
        /// Reports runtime regardless of what the outer scope reports.
        /// </summary>
        public bool IsRuntime
        {
            get { return true; }
        }

        public IExpressionResolutionContext ResolutionContext
        {
            get { return _outer.ResolutionContext; }
        }

        public IComplexContents Expectation
        {
            get { return _outer.Expectation; }
        }

        public IValue ResolveVariable(string symbol)
        {
            // A cached symbol is returned without consulting the outer scope again.
            if (_cache.ContainsKey(symbol))
                return _cache[symbol];

            IValue resolved = _outer.ResolveVariable(symbol);

            var t = resolved as TrinketValueObject;
            if (t == null)
                return resolved;

            // Only memorized values enter the cache. Add cannot hit a duplicate key, because the
            // ContainsKey check above returns early for any cached symbol.
            if (TrinketMemorizer.ShouldMemorize(t.Trinket))
            {
                var memorized = TrinketMemorizer.Memorize(t.Trinket);
                var v = new TrinketValueObject(memorized);
                _cache.Add(symbol, v);
                return v;
            }

            return t;
        }

        public bool HasVariable(string symbol)
        {
            return _outer.HasVariable(symbol);
        }

        /// <summary>
        /// The function library is bound to this scope, so variable lookups made through functions
        /// also go through the cache.
        /// </summary>
        public IFunctionLibrary CreateFunctionLibrary()
        {
            return new RuntimeFunctions(this, new TrinketLiteralAdapter());
        }
    }

    /// <summary>
    /// Exposes one record's fields as variables. When an alias is given, the whole record is also
    /// exposed under that name.
    /// </summary>
    internal class RecordTrinketScope : ChainedExpressionScope
    {
        private readonly string alias;
        private readonly RecordTrinket record;

        public RecordTrinketScope(RecordTrinket record, IExpressionScope parent, string alias)
            : base(parent)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            this.record = record;
            this.alias = alias;
        }

        public RecordTrinketScope(RecordTrinket record, IExpressionScope parent)
            : base(parent)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            this.record = record;
            alias = null;
        }

        public override bool IsRuntime
        {
            get { return true; }
        }

        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
                throw new ArgumentException("'symbol' cannot be null or empty", "symbol");

            // The alias is checked before the fields. With alias "o" and a field also named "o",
            // the whole record is returned, not the field.
            if (alias != null && alias == symbol)
            {
                return new TrinketValueObject(record);
            }

            return new TrinketValueObject(record[symbol]);
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
                throw new ArgumentException("'symbol' cannot be null or empty", "symbol");

            if (alias != null && alias == symbol)
                return true;

            // Mirrors ResolveVariableOnThisLevel: a symbol is present if it is the alias or a key
            // of the record.
            return record.ContainsKey(symbol);
        }

        public override IFunctionLibrary CreateFunctionLibrary()
        {
            return new RuntimeFunctions(this, new TrinketLiteralAdapter());
        }
    }
}
