/*
 * Names one migration by identifier and name. The empty constructor leaves them at Guid.Empty and
 * null, for callers that assign them later.
 */
using System;

namespace ElbeRix.Flow.Server.DC
{
	public class ServerMigration
	{
		#region Constructors

		public ServerMigration()
		{
			
		}

		public ServerMigration(Guid migrationIdentifier, string name)
		{
			this.MigrationIdentifier = migrationIdentifier;
			this.Name = name;
		}
		#endregion Constructors

		#region Public Properties

		public Guid MigrationIdentifier { get; set; }
		public string Name { get; set; }

		#endregion Public Properties

	}
}
