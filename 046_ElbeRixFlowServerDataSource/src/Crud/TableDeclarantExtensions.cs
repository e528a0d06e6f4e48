/*
 * Turns a declarant's table lists into schema actions. Declare makes a declaration for a record
 * type. Initialize and WipeOut walk the declarations from DeclareTables and DeclareArchives,
 * creating or dropping each one over a single connection per store. The main store is handled
 * before the archive store.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public static class TableDeclarantExtensions
    {
        public static TableDeclaration Declare<T>(this ITableDeclarant declarant) where T : new()
        {
            return new TableDeclaration<T>();
        }

        /// <summary>
        /// Creates the declared tables in the store, and the declared archives in the archive
        /// store when there is one.
        /// </summary>
        public static void Initialize(this ITableDeclarant declarant)
        {
            // The using block disposes the connection even when a Create throws; the tables after
            // the failing one are then not created, and the archive is not reached.
            using (var connection = declarant.Store.Connect())
            {
                foreach (var table in declarant.DeclareTables())
                {
                    table.Create(connection);
                }
            }
            // With no archive store, DeclareArchives is not called at all.
            if (declarant.Archive == null)
            {
                return;
            }
            using (var connection = declarant.Archive.Connect())
            {
                foreach (var table in declarant.DeclareArchives())
                {
                    table.Create(connection);
                }
            }
        }

        /// <summary>
        /// Drops the tables Initialize creates.
        /// </summary>
        public static void WipeOut(this ITableDeclarant declarant)
        {
            // Same order and connection handling as Initialize, so a failing Drop likewise stops
            // the rest.
            using (var connection = declarant.Store.Connect())
            {
                foreach (var table in declarant.DeclareTables())
                {
                    table.Drop(connection);
                }
            }
            if (declarant.Archive == null)
            {
                return;
            }
            using (var connection = declarant.Archive.Connect())
            {
                foreach (var table in declarant.DeclareArchives())
                {
                    table.Drop(connection);
                }
            }
        }
    }
}
