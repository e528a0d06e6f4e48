/*
 * Adds field setters to an update on the rows matched by a predicate, then runs it. Each Set
 * returns a partial builder. That builder holds a function that adds one setter to the
 * instructions gathered so far. Execute sends the predicate and the instructions to the table's
 * Update.
 */
using System;
using System.Linq.Expressions;
using ElbeRix.Flow.Server.DataSource.Util;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    internal struct UpdateBuilder<TRecord>
    {
        private readonly CrudTable<TRecord> _table;
        private readonly SearchPredicate _searchPredicate;
        private readonly UpdateInstruction _updateInstruction;

        public UpdateBuilder(CrudTable<TRecord> table, SearchPredicate searchPredicate, UpdateInstruction updateInstruction)
        {
            _table = table;
            _searchPredicate = searchPredicate;
            _updateInstruction = updateInstruction;
        }

        public PartialUpdateBuilder<TRecord, string> Set(Expression<Func<TRecord, string>> field)
        {
            // A lambda in a struct cannot capture `this`, so the current instructions are copied
            // to a local first. Since UpdateInstruction is immutable, the lambda later extends
            // exactly this snapshot.
            var ins = _updateInstruction;
            return new PartialUpdateBuilder<TRecord, string>(_table, _searchPredicate, value => ins.WithSetter(ExpressionHelper.GetPropertyName(field), value));
        }

        public PartialUpdateBuilder<TRecord, Guid> Set(Expression<Func<TRecord, Guid>> field)
        {
            var ins = _updateInstruction;
            return new PartialUpdateBuilder<TRecord, Guid>(_table, _searchPredicate, value => ins.WithSetter(ExpressionHelper.GetPropertyName(field), value));
        }

        public PartialUpdateBuilder<TRecord, DateTime> Set(Expression<Func<TRecord, DateTime>> field)
        {
            var ins = _updateInstruction;
            return new PartialUpdateBuilder<TRecord, DateTime>(_table, _searchPredicate, value => ins.WithSetter(ExpressionHelper.GetPropertyName(field), value));
        }

        /// <summary>
        /// Only the setters gathered so far are applied, to every row the predicate matches.
        /// </summary>
        public void Execute()
        {
            _table.Update(_searchPredicate, _updateInstruction);
        }
    }
}
