/*
 * A migration identified by a Guid and a name, run against a data source.
 */
using System;

namespace ElbeRix.Flow.Server.DataSource.Migration
{
    public interface IMigration
    {
        Guid MigrationIdentifier { get; }

        string Name { get; }

        void ExecuteMigration(IServerDataSource dataSource);
    }
}
