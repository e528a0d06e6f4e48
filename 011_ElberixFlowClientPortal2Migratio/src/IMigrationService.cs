/*
 * Tracks migrations by integer timestamp: it reads the executed ones, lists the pending ones in
 * order, and records each newly run timestamp.
 */
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.MigrationEngine
{
    public interface IMigrationService
    {
        IList<int> GetFromDatabase();
        IList<IMigration> GetOrderedMigrationToExecute(IList<int> executedMigrations);
        void AddToDatabase(int migrationTimeStamp);
    }
}
