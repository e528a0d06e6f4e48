/*
 * Backup management is not supported for PostgreSQL here: every member throws
 * NotSupportedException except GetLastBackupTimeUtc, which returns a fixed past value.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Postgres;

public class PostgresBackupService : IDatabaseBackupService
{
    /// <summary>
    /// Being async, this and the other async methods put the exception into the returned task, so
    /// it surfaces on await; GetBackupPath throws at the call itself.
    /// </summary>
    public async Task BackupDatabaseAsync(string backupName)
    {
        throw new NotSupportedException();
    }
    
    public async Task<string> RecoverDatabaseAsync(string backupName)
    {
        throw new NotSupportedException();
    }
    
    public async Task DeleteBackupAsync(string backupName)
    {
        throw new NotSupportedException();
    }
    
    /// <summary>
    /// The returned value has DateTimeKind.Unspecified.
    /// </summary>
    public DateTime? GetLastBackupTimeUtc()
    {
        // Return a default value in older datetime
        return new DateTime(2021, 1, 1);
    }
    
    public string GetBackupPath()
    {
        throw new NotSupportedException();
    }

    public async Task<List<BackupInfo>> ListBackups()
    {
        throw new NotSupportedException();
    }
}
