using System;


namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// Introduces functional conveniences into using an <see cref="ICrudStore"/>.
    /// The methods in this class connect, open a transaction, and perform some
    /// function using a table, then close everything up afterwards when your
    /// function finishes.
    /// </summary>
    internal static class CrudStoreExtensions
    {
        /// <summary>
        /// The connection is disposed on return, so func must not return a lazy result that still
        /// reads the table.
        /// </summary>
        public static TResult From<T, TResult>(this ICrudStore store, Func<CrudTable<T>, TResult> func) where T : new()
        {
            using (var connection = store.Connect())
            {
                return func(connection.Table<T>());
            }
        }

        /// <summary>
        /// Both tables share one connection.
        /// </summary>
        public static TResult From<T1, T2, TResult>(this ICrudStore store, Func<CrudTable<T1>, CrudTable<T2>, TResult> func) where T1 : new() where T2 : new()
        {
            using (var connection = store.Connect())
            {
                return func(connection.Table<T1>(), connection.Table<T2>());
            }
        }

        public static void On<T>(this ICrudStore store, Action<CrudTable<T>> action) where T : new()
        {
            using (var connection = store.Connect())
            {
                action(connection.Table<T>());
            }
        }

        /// <summary>
        /// Both tables share one connection, disposed after the action.
        /// </summary>
        public static void On<T1, T2>(this ICrudStore store, Action<CrudTable<T1>, CrudTable<T2>> action) where T1 : new() where T2 : new()
        {
            using (var connection = store.Connect())
            {
                action(connection.Table<T1>(), connection.Table<T2>());
            }
        }
    }
}
