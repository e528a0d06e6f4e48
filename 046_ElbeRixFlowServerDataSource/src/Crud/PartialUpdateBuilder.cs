using System;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// An update waiting for the value of one setter; To adds it and returns the update builder.
    /// </summary>
    internal struct PartialUpdateBuilder<TRecord, TField>
    {
        private readonly CrudTable<TRecord> _table;
        private readonly SearchPredicate _searchPredicate;
        private readonly Func<TField, UpdateInstruction> _withValue;

        public PartialUpdateBuilder(CrudTable<TRecord> table, SearchPredicate searchPredicate, Func<TField, UpdateInstruction> withValue)
        {
            _table = table;
            _searchPredicate = searchPredicate;
            _withValue = withValue;
        }

        public UpdateBuilder<TRecord> To(TField value)
        {
            return new UpdateBuilder<TRecord>(_table, _searchPredicate, _withValue(value));
        }
    }
}
