using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Data.Sqlite;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services.DbSpecific.Sqlite;

/// <summary>
/// Backs up, restores, lists and deletes copies of the SQLite file named by
/// ConnectionStrings:LocalDb, keeping them in a "sqlite" subfolder of the backup path.
/// </summary>
public class SqliteBackupService : IDatabaseBackupService
{
    private readonly IConnectorServiceInformation connectorServiceInformation;
    private readonly IConfiguration configuration;
    private readonly IAppSettingsUtilityService appSettingsUtilityService;

    public SqliteBackupService(
        IConnectorServiceInformation connectorServiceInformation,
        IConfiguration configuration,
        IAppSettingsUtilityService appSettingsUtilityService
    )
    {
        this.connectorServiceInformation = connectorServiceInformation;
        this.configuration = configuration;
        this.appSettingsUtilityService = appSettingsUtilityService;
    }

    public async Task BackupDatabaseAsync(string backupName)
    {
        // copy the database file to the backup path
        var dbFilePath = GetCurrentDbFilePath();

        // The naming pattern is as follows:
        // db.backup.{backupName}.{timestamp}
        var backupFileName = $"db.backup.{backupName}.{DateTime.Now:yyyy-MM-ddTHH-mm-ss}";
        // The backup name goes into a file name, so the resolved path is checked against the
        // backup folder before anything is written there.
        var backupPath = GetBackupPath();
        var backupFilePath = GetFilePathInBackupFolder(backupPath, backupFileName);

        // Create directory if it doesn't exist
        Directory.CreateDirectory(backupPath);

        // Copy the database through SQLite's backup, which also takes the pages still in the
        // write-ahead log of the running service
        using (var source = new SqliteConnection($"Data Source={dbFilePath}"))
        using (var target = new SqliteConnection($"Data Source={backupFilePath};Pooling=False"))
        {
            source.Open();
            source.BackupDatabase(target);
        }

        // The work is synchronous; this await only satisfies the async signature.
        await Task.CompletedTask;
    }

    public async Task<string> RecoverDatabaseAsync(string backupName)
    {
        // copy the database file from the backup path to the original db locaiton
        var backupPath = GetBackupPath();
        // Resolving through GetFilePathInBackupFolder rejects names such as "../x" that would
        // reach outside the backup folder.
        var backupFilePath = GetFilePathInBackupFolder(backupPath, backupName);
        // The restore goes to a new numbered file, so the live database is never overwritten; for
        // example "db.sqlite" becomes "db-2.sqlite".
        var newDbFilePath = GetNewDbFilePath();

        // Check if the new database file path is the same as the original database file path
        var currentDbFileName = Path.GetFileName(newDbFilePath);
        var currentDbDirectory = Path.GetDirectoryName(newDbFilePath);
        if (string.IsNullOrEmpty(currentDbDirectory))
        {
            throw new Exception("Could not find directory of new database file");
        }

        // Check if the new database file directory is the same as the application directory
        if (currentDbDirectory == AppDomain.CurrentDomain.BaseDirectory)
        {
            // A file beside the executable is stored by bare name, so the connection string stays
            // relative to the working directory.
            newDbFilePath = currentDbFileName;
        }

        // Copy the database file
        File.Copy(backupFilePath, newDbFilePath, true);

        // Only Data Source is kept; any other options in the old connection string are not carried
        // into the new one.
        var newConnStr = "Data Source = " + newDbFilePath;

        // Now update these settings in the appsettings.configuration.json file
        // We should make a backup of the appsettings.configuration.json file
        await appSettingsUtilityService.BackupAppSettingsAsync("recover-database");
        // The settings are backed up before they are rewritten, and the new connection string is
        // returned because the running configuration may not reload it at once.
        await appSettingsUtilityService.WriteAppSettingAsync(
            "configuration",
            "ConnectionStrings:LocalDb",
            newConnStr
        );
        return newConnStr;
    }

    public async Task DeleteBackupAsync(string backupName)
    {
        var backupPath = GetBackupPath();
        var backupFilePath = GetFilePathInBackupFolder(backupPath, backupName);
        // delete the backup file
        File.Delete(backupFilePath);

        await Task.CompletedTask;
    }

    /// <summary>
    /// Returns DateTime.MinValue, not null, when the folder is missing or empty, because the
    /// null-forgiving access throws and is caught.
    /// </summary>
    public DateTime? GetLastBackupTimeUtc()
    {
        var backupPath = GetBackupPath();

        // get the created date for the latest created backup file
        var directory = new DirectoryInfo(backupPath);

        try
        {
            var latestBackupFile = directory.GetFiles().MaxBy(f => f.CreationTimeUtc);
            return latestBackupFile!.CreationTimeUtc;
        }
        catch (Exception)
        {
            return DateTime.MinValue;
        }
    }

    public string GetBackupPath()
    {
        // An unset or empty configured path falls back to "database_backups" under the application
        // directory.
        var backupPath = connectorServiceInformation?.DatabaseBackupPath ?? string.Empty;

        if (string.IsNullOrEmpty(backupPath))
        {
            // Set the backup path to the current directory
            backupPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "database_backups");
        }

        backupPath = Path.Combine(backupPath, "sqlite");

        return backupPath;
    }

    private static string GetFilePathInBackupFolder(string backupPath, string fileName)
    {
        // Both paths are normalised with GetFullPath, so ".." segments collapse before the prefix
        // check.
        var basePath = Path.GetFullPath(backupPath);
        var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
        // The trailing separator stops a sibling folder such as "sqlite2" from passing as inside
        // "sqlite".
        var basePathWithSeparator = Path.EndsInDirectorySeparator(basePath)
            ? basePath
            : basePath + Path.DirectorySeparatorChar;

        if (!fullPath.StartsWith(basePathWithSeparator, StringComparison.Ordinal))
        {
            throw new ArgumentException(
                "Backup name must refer to a file inside the backup folder",
                nameof(fileName)
            );
        }

        return fullPath;
    }

    /// <summary>
    /// List all backups
    /// </summary>
    /// <returns></returns>
    public async Task<List<BackupInfo>> ListBackups()
    {
        // find the backup directory
        var backupDirectoryPath = await Task.Run(GetBackupPath);

        var backupDirectory = new DirectoryInfo(backupDirectoryPath);

        // GetFiles throws when the folder does not exist yet, which is the case before the first
        // backup.
        try
        {
            // iterate over files in the backup directory
            var backupFiles = await Task.Run(() => backupDirectory.GetFiles());

            // create a list of backup info objects
            return backupFiles
                .Select(
                    f =>
                        new BackupInfo
                        {
                            Name = f.Name,
                            Size = f.Length,
                            Created = f.CreationTimeUtc,
                        }
                )
                .ToList();
        }
        catch (Exception)
        {
            // if the backup directory does not exist, return an empty list
            return [];
        }
    }

    /// <summary>
    /// Get the path to the current database file as a string
    /// </summary>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    private string GetCurrentDbFilePath()
    {
        // get the current database file path from the connection string
        var currentDbConnectionString = configuration.GetConnectionString("LocalDb");
        // Takes the text after the last "=" of the first Data Source segment; for example "Data
        // Source = app.db;Cache=Shared" gives "app.db".
        var currentDbFilePath = currentDbConnectionString
            ?.Split(';')
            .FirstOrDefault(s => s.StartsWith("Data Source", StringComparison.OrdinalIgnoreCase))
            ?.Split('=')
            .LastOrDefault()
            ?.Trim();

        if (string.IsNullOrEmpty(currentDbFilePath))
        {
            throw new Exception("Could not find Data Source in ConnectionStrings:LocalDb");
        }

        // Replace any '/' or '\' with DirectorySeparatorChar
        currentDbFilePath = currentDbFilePath.Replace('/', Path.DirectorySeparatorChar);
        currentDbFilePath = currentDbFilePath.Replace('\\', Path.DirectorySeparatorChar);

        // Relative paths are resolved against the process working directory, as SQLite opened
        // the service's database.
        if (!Path.IsPathRooted(currentDbFilePath))
        {
            // If the path is relative, convert it to an absolute path
            currentDbFilePath = Path.GetFullPath(currentDbFilePath);
        }

        return currentDbFilePath;
    }

    /// <summary>
    /// When recovering from backup, we replace the previous database file with the recovered one
    /// There are a few points to consider:
    /// 1. If we remove the previous database we risk breaking the server if the backup fails
    /// 2. If we rename the previous database we risk orphaning the database file
    /// 3. If we append a number to the recovered database file name (before the extension) we can avoid these issues
    /// 4. If the db file is the same as the executable directory, retain only the file name.
    /// </summary>
    private string GetNewDbFilePath()
    {
        var dbFilePath = GetCurrentDbFilePath();

        // Check if the current db file is in the same place as the executable, and if so retain only the file name
        var dbDirectory = Path.GetDirectoryName(dbFilePath);
        if (string.IsNullOrEmpty(dbDirectory))
        {
            throw new Exception("Could not find directory of current database file");
        }

        var recoveredDbFileNameWithoutExtension = Path.GetFileNameWithoutExtension(dbFilePath);
        var recoveredDbFileNameExtension = Path.GetExtension(dbFilePath);
        // Splits a trailing number from the rest of the name: for "db12" the groups are "db" and
        // 12.
        var recoveredDbFileNameRegex = new System.Text.RegularExpressions.Regex("^(.*?)(\\d+)$");
        var match = recoveredDbFileNameRegex.Match(recoveredDbFileNameWithoutExtension);
        string newRecoveredDbFileName;
        string newRecoveredDbFilePath;
        if (match.Success)
        {
            // Retain the existing number and increase it by 1.
            var prefix = match.Groups[1].Value;
            // int.Parse throws when the trailing digits exceed int.MaxValue.
            var number = int.Parse(match.Groups[2].Value);
            newRecoveredDbFileName =
                $"{prefix}{number + 1}{recoveredDbFileNameExtension}";
        }
        else
        {
            // If no number, append -2
            newRecoveredDbFileName =
                recoveredDbFileNameWithoutExtension + "-2" + recoveredDbFileNameExtension;
        }

        newRecoveredDbFilePath = Path.Combine(dbDirectory, newRecoveredDbFileName);

        // Counts upward until a free name is found; for example, when db-2 and db-3 exist, db-4 is
        // used.
        while (File.Exists(newRecoveredDbFilePath))
        {
            // If the file already exists, append another number
            var existingPrefix = Path.GetFileNameWithoutExtension(newRecoveredDbFilePath);
            var existingMatch = recoveredDbFileNameRegex.Match(existingPrefix);
            if (existingMatch.Success)
            {
                var prefix = existingMatch.Groups[1].Value;
                var number = int.Parse(existingMatch.Groups[2].Value);
                newRecoveredDbFilePath = Path.Combine(
                    dbDirectory,
                    $"{prefix}{number + 1}{recoveredDbFileNameExtension}"
                );
            }
            else
            {
                // If no number, we should throw an error
                throw new Exception("Unexpected filename format");
            }
        }

        return newRecoveredDbFilePath;
    }
}
