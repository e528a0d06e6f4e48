/*
 * Declares appending a filter on a named column to a command of type T, with overloads for string,
 * decimal, Guid and bool values.
 */
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public interface ICrudQueryBuilder<T>
    {
        void AppendFilter(T command, string columnName, string filterValue);

        void AppendFilter(T command, string columnName, decimal filterValue);

        void AppendFilter(T command, string columnName, Guid filterValue);

        void AppendFilter(T command, string columnName, bool filterValue);
    }
}
