/*
 * Manages named backups of the application settings: create, recover, delete and list them, report
 * the backup path and a nullable UTC last backup time, and write one setting by root, path and
 * value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

public interface IAppSettingsUtilityService
{
	Task BackupAppSettingsAsync(string backupName);
	Task<string> RecoverAppSettingsAsync(string backupName);
	Task DeleteAppSettingsBackupAsync(string backupName);

	DateTime? GetLastBackupTimeUtc();
	string GetBackupPath();
	Task<List<BackupInfo>> ListBackups();
	Task WriteAppSettingAsync(string root, string path, string value);
}
