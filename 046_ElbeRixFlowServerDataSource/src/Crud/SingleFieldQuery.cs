/*
 * Queries one column of a table under a fixed predicate and order, with an optional DISTINCT.
 * Distinct, Limit and Page never change the instance. Distinct returns a new copy with the flag
 * set, and Limit and Page wrap this instance in a LimitedSingleFieldQuery. The QueryAll and
 * QuerySingle methods pass the predicate, order, column name and distinct flag to the table's
 * typed Query.
 */
using ElbeRix.Flow.Server.DataSource.Util;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    internal class SingleFieldQuery<TRecord, TField>
    {
        private CrudTable<TRecord> _table;
        private SearchPredicate _searchPredicate;
        private OrderByClause _order;
        private string _fieldName;
        private bool _distinct;

        public SingleFieldQuery(CrudTable<TRecord> table, SearchPredicate searchPredicate, OrderByClause order, string fieldName, bool distinct = false)
        {
            _table = table;
            _order = order;
            _searchPredicate = searchPredicate;
            _fieldName = fieldName;
            _distinct = distinct;
        }

        internal SearchPredicate Predicate => _searchPredicate;

        internal OrderByClause Order => _order;

        internal string SelectedFieldName => _fieldName;

        internal bool IsDistinct => _distinct;

        /// <summary>
        /// Returns a copy with distinct set to true; the original query is unchanged.
        /// </summary>
        public SingleFieldQuery<TRecord, TField> Distinct()
        {
            return new SingleFieldQuery<TRecord, TField>(_table, _searchPredicate, _order, _fieldName, true);
        }

        public LimitedSingleFieldQuery<TRecord, TField> Limit(int limit)
        {
            // A limit without paging, so the offset is passed as null.
            return new LimitedSingleFieldQuery<TRecord, TField>(this, limit, null);
        }

        public LimitedSingleFieldQuery<TRecord, TField> Page(int limit, int offset)
        {
            return new LimitedSingleFieldQuery<TRecord, TField>(this, limit, offset);
        }

        /// <summary>
        /// No limit or offset, so every matching value is returned, in the stored order.
        /// </summary>
        public IEnumerable<TField> QueryAll()
        {
            return _table.Query<TField>(Predicate, Order, SelectedFieldName, _distinct);
        }

        public IEnumerable<TField> QueryAll(int limit, int offset)
        {
            return _table.Query<TField>(Predicate, Order, SelectedFieldName, _distinct, limit, offset);
        }

        public IEnumerable<TField> QueryAll(int limit)
        {
            return _table.Query<TField>(Predicate, Order, SelectedFieldName, _distinct, limit);
        }

        /// <summary>
        /// Fetches at most one value. With distinct and an order, this is the first distinct value
        /// in that order, and the Maybe is empty when nothing matches.
        /// </summary>
        public Maybe<TField> QuerySingle()
        {
            return _table.Query<TField>(Predicate, Order, SelectedFieldName, _distinct, limit:1).FirstOrNone();
        }
    }
}
