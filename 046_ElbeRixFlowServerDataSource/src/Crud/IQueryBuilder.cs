/*
 * Declares an internal contract that returns every row of type T.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    internal interface IQueryBuilder<T>
    {
        IEnumerable<T> QueryAll();
    }
}
