/*
 * Declares storage for server migrations, read as a read-only collection and written one at a
 * time.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources;

public interface IMigrationSource
{
	IReadOnlyCollection<ServerMigration> GetMigrations();

	void SaveMigration(ServerMigration migration);
}
