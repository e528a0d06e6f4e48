using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

public class AppSettingsUtilityService : IAppSettingsUtilityService
{
    /// <summary>
    /// Every backup name starts with this prefix. Listing, age lookup and delete all depend on it
    /// to tell backups apart from the live file.
    /// </summary>
    private const string BackupBaseName = "appsettings.xml-backup";
    private string GetCurrentSettingsFilePath()
    {
        // The working directory (the host's content root), where the program read appsettings.xml.
        string baseDirectory = Directory.GetCurrentDirectory();
        return Path.Combine(baseDirectory, "appsettings.xml");
    }
    public async Task BackupAppSettingsAsync(string backupName)
    {
        var sourceFile = GetCurrentSettingsFilePath();
        // The resulting name has the form prefix.name.yyyy-MM-ddTHH-mm-ss, using local time.
        // Hyphens take the place of colons so the name is a valid file name. Two backups with the
        // same name in the same second overwrite each other.
        var backupFileName = $"{BackupBaseName}.{backupName}.{DateTime.Now:yyyy-MM-ddTHH-mm-ss}";
        var backupFilePath = GetBackupPath();
        var backupFile = Path.Combine(backupFilePath, backupFileName);
        Directory.CreateDirectory(backupFilePath);
        File.Copy(sourceFile, backupFile, overwrite: true);
        await Task.CompletedTask;
    }

    public async Task DeleteAppSettingsBackupAsync(string backupName)
    {
        // Deletion requires the backup prefix, so the live settings file and any other file in the
        // directory are never deleted.
        if (backupName == "appsettings.xml")
        {
            return; // Do not delete the current settings file
        }
        if (!backupName.StartsWith(BackupBaseName))
        {
            return; // Do not delete non-backup files
        }

        var backupFilePath = GetBackupPath();
        var backupFile = Path.Combine(backupFilePath, backupName);

        // File.Delete does not throw if the file is already gone.
        File.Delete(backupFile); // Delete the selected backup file
        await Task.CompletedTask;
    }

    public DateTime? GetLastBackupTimeUtc()
    {
        var backupDirectoryPath = GetBackupPath();
        var backupDirectory = new DirectoryInfo(backupDirectoryPath);
        try
        {
            // The "prefix.*" pattern excludes appsettings.xml itself, even though backups share
            // its directory.
            var lastBackup = backupDirectory.GetFiles($"{BackupBaseName}.*")
            .MaxBy(f => f.CreationTimeUtc);
            // With no backups, MaxBy returns null and this line throws. The catch then maps that
            // to DateTime.MinValue, so the method never returns null.
            return lastBackup.CreationTimeUtc;
        }
        catch (Exception) // No backup files found, or the directory could not be read.
        {
            return DateTime.MinValue;
        }

    }

    public async Task<List<BackupInfo>> ListBackups()
    {
        var backupDirectoryPath = await Task.Run(GetBackupPath);

        var backupDirectory = new DirectoryInfo(backupDirectoryPath);
        try
        {

            var files = await Task.Run(() =>
                    backupDirectory.GetFiles($"{BackupBaseName}.*")
                );
            // The list is returned in file system order. Callers must sort it if they need a
            // specific order.
            return files
                .Select(f => new BackupInfo
                {
                    Name = f.Name,
                    Size = f.Length,
                    Created = f.CreationTimeUtc
                }).ToList();
        }
        catch (Exception ex)
        {
            // Any read failure is reported as an empty list rather than an error.
            return new List<BackupInfo>();
        }
    }

    public Task WriteAppSettingAsync(string root, string path, string value)
    {
        string settingsFile = GetCurrentSettingsFilePath();
        // Both "__" and ":" are accepted as separators. "__" is checked first, so a path
        // containing both separators splits only on "__". For example, "A__B" splits into [A, B].
        XDocument doc = XDocument.Load(settingsFile);
        // Accept both "__" and ":" as path separators
        var segments = path.Contains("__") ? path.Split("__") : path.Split(":");


        // Start at the root element
        XElement? currentElement = doc.Element(root);

        // Traverse the elements to find the node at the specified path
        foreach (var segment in segments)
        {
            // The root element is not one of the segments. For root "configuration" and path
            // "A:B", the target is configuration/A/B. A root name that does not match makes the
            // first segment fail.
            currentElement = currentElement?.Element(segment);
            if (currentElement == null)
            {
                throw new InvalidOperationException($"The element '{segment}' was not found in the configuration.");
            }
        }

        // Set the value of the found element
        currentElement!.Value = value;
        // Save the updated XML document back to the file
        doc.Save(settingsFile);

        // The work is synchronous. The Task is returned only to fit the async interface.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Backups are stored in the same directory as the live settings file.
    /// </summary>
    /// <summary>
    /// Puts the named backup back in place of the current settings file and returns the path it
    /// was written to.
    /// </summary>
    public async Task<string> RecoverAppSettingsAsync(string backupName)
    {
        var target = GetCurrentSettingsFilePath();
        File.Copy(Path.Combine(GetBackupPath(), backupName), target, overwrite: true);
        return await Task.FromResult(target);
    }

    public string GetBackupPath()
    {
        return Path.GetDirectoryName(GetCurrentSettingsFilePath());
    }
}
