/*
 * Declares the typed data operations a connection offers, keyed by the record type argument:
 * running an Action as a transaction, filtered and ordered queries with an optional limit and
 * skip, inner joins, counts and grouped counts, single and bulk inserts and replacements, and
 * filtered deletes and updates.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public interface ICrudQueryable
    {
        void InTransaction(Action action);

        IEnumerable<JointRow<TOuter, TInner>> QueryWithInnerJoin<TOuter, TInner>(SearchPredicate outerFilter, SearchPredicate innerFilter
               , JoinCondition joinCondition);

        /// <summary>
        /// Projects one named field as TField, with an optional distinct, limit and skip.
        /// </summary>
        IEnumerable<TField> Query<T, TField>(
            SearchPredicate filter
            , OrderByClause orderBy
            , string fieldToSelect
            , bool distinct
            , int? limit
            , int? skip);

        IEnumerable<T> Query<T>(SearchPredicate predicate, OrderByClause orderBy, int? limit, int? skip);

        int Count<T>(SearchPredicate filter);

        IReadOnlyCollection<KeyValuePair<TKey, int>> GroupCount<T, TKey>(string groupKey, SearchPredicate filter);

        void Insert<T>(T item);

        void InsertMany<T>(IEnumerable<T> items);

        void InsertOrReplace<T>(T item);

        void InsertOrReplaceMany<T>(IEnumerable<T> items);

        void Delete<T>(SearchPredicate filter);

        void Update<T>(SearchPredicate filter, UpdateInstruction updateInstruction);
    }
}
