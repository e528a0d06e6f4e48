namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// A single-field query with a row limit and, when paged, an offset; a null offset means none.
    /// </summary>
    internal class LimitedSingleFieldQuery<TRecord, TField>
    {
        public LimitedSingleFieldQuery(SingleFieldQuery<TRecord, TField> query, int limit, int? offset)
        {
            Query = query;
            Limit = limit;
            Offset = offset;
        }

        internal SingleFieldQuery<TRecord, TField> Query { get; }

        internal int Limit { get; }

        internal int? Offset { get; }
    }
}
