/*
 * Fulfils the backup service contract for SQL Server without doing any work against the database.
 * Backing up, recovering, deleting, listing and path lookup all throw NotImplementedException, and
 * the last backup time comes back as the same fixed constant on every call.
 */
using Microsoft.EntityFrameworkCore;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.SqlServer;

public class SqlServerBackupService : IDatabaseBackupService
{
    public async Task BackupDatabaseAsync(string backupName)
    {
        throw new NotImplementedException();
    }

    public async Task<string> RecoverDatabaseAsync(string backupName)
    {
        throw new NotImplementedException();
    }

    public async Task DeleteBackupAsync(string backupName)
    {
        throw new NotImplementedException();
    }

    public DateTime? GetLastBackupTimeUtc()
    {
        return new DateTime(2021, 1, 1);
    }

    public string GetBackupPath()
    {
        throw new NotImplementedException();
    }

    public async Task<List<BackupInfo>> ListBackups()
    {
        throw new NotImplementedException();
    }
}
