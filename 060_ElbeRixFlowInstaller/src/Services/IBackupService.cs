/*
 * DoBackup returns a BackupResult that RestoreBackup or DeleteBackup later takes.
 */
using ElbeRix.Flow.Installer.Helpers;

namespace ElbeRix.Flow.Installer.Services
{
    public interface IBackupService
    {
        BackupResult DoBackup(string appPath);
        void RestoreBackup(BackupResult backupResult);
        void DeleteBackup(BackupResult backupResult);
    }
}
