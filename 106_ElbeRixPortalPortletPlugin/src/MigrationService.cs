/*
 * Runs plugin migrations one step at a time for each version after the starting one, up to and
 * including the target. Each call gets the next version, runs the migration registered for it if
 * there is one, and recurses until the target is reached.
 */
using ElbeRix.Portal.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.PortletPlugin
{
	public class MigrationService : IMigrationService
	{
		//Composition
		private readonly IVersionService _versionService;


		//public methods
		public MigrationService(IVersionService versionService)
		{
			if (versionService == null)
			{
				throw new ArgumentNullException("versionService");
			}

			_versionService = versionService;
		}


		//public methods
        public void Execute(string version, string currentVersion, IEnumerable<IPluginMigration> migrations)
		{
			// Materialized once so that the recursive calls reuse the same list.
			var migrationList = migrations.ToList();
			var nextVersion = _versionService.GetNextVersion(version);

			var migration = migrationList.FirstOrDefault(x => x.MigrationVersion == nextVersion);
			if (migration != null)
			{
				migration.Execute();
			}

			if (nextVersion != currentVersion)
			{
				Execute(nextVersion, currentVersion, migrationList);
			}
		}
	}
}
