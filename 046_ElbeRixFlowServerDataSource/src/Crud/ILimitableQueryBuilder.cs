/*
 * Extends IQueryBuilder with QueryAll overloads that take a row limit and an offset.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    internal interface ILimitableQueryBuilder<T> : IQueryBuilder<T>
    {
        IEnumerable<T> QueryAll(int limit);

        IEnumerable<T> QueryAll(int limit, int offet);
    }
}
