/*
 * Manages named database backups the same way: create, recover, delete and list them, and report
 * the backup path and a nullable UTC last backup time.
 */
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

public interface IDatabaseBackupService
{
	Task BackupDatabaseAsync(string backupName);
	Task<string> RecoverDatabaseAsync(string backupName);
	Task DeleteBackupAsync(string backupName);

	DateTime? GetLastBackupTimeUtc();
	string GetBackupPath();
	Task<List<BackupInfo>> ListBackups();
}
