/*
 * Wraps a CRUD connection in a new CrudTable of row type T on each call.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public static class CrudConnectionExtensions
    {
        public static CrudTable<T> Table<T>(this ICrudConnection connection) where T : new()
        {
            return new CrudTable<T>(connection);
        }
    }
}
