/*
 * Runs the exporter tool as a separate dotnet process against temporary server folders and checks
 * its exit codes and output. Export seeds a server data folder through the data source and vaults,
 * exports it with -e and returns the zip path. The export tests inspect the zip's entries. The
 * import test restores it with -i into another folder, then reopens that folder to read the data
 * back. Each test instance owns one temporary folder, which Dispose deletes.
 */
using System.Diagnostics;
using System.IO.Compression;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DataSource.FileBased.Crud;
using ElbeRix.Flow.Server.Vault;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Util;

namespace Exporter.Tests
{
    /// <summary>
    /// Runs the built exporter tool as a process on temporary folders, as it is run from the
    /// command line.
    /// </summary>
    public class ExporterToolTests : IDisposable
    {
        /// <summary>
        /// Static, so the id Export writes under is the one the assertions look up; it is the same
        /// for every test in the run.
        /// </summary>
        private static readonly Guid Workflow = Guid.NewGuid();
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, removed
        /// recursively in Dispose.
        /// </summary>
        private readonly string temp = Directory.CreateTempSubdirectory("exporter").FullName;

        public void Dispose() => Directory.Delete(temp, true);

        private static int Run(params string[] args)
        {
            // DOTNET_HOST_PATH names the dotnet executable running the tests when it is set;
            // otherwise dotnet is found on the PATH.
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // The tool's dll is expected beside the test assembly.
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ElbeRix.Flow.Server.ExporterTool.dll"));
            foreach (var arg in args) start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            // Standard error is drained in the background while standard output is read to the
            // end, so neither pipe can fill and stall the tool before WaitForExit.
            _ = process.StandardError.ReadToEndAsync();
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return process.ExitCode;
        }

        private static CrudSqliteDataSource Open(string data, VaultContainer vaults) =>
            new CrudSqliteDataSource(new NcLoggerEmpty(), data, vaults, new ForArchive());

        /// <summary>
        /// A server folder as the installer leaves it (admin user, English) with a directory-sync
        /// mapping, a scheduled cloud directory sync and one stored workflow file, exported to a
        /// zip by the tool.
        /// </summary>
        private string Export(params string[] extra)
        {
            var server = Path.Combine(temp, "server");
            var data = Path.Combine(server, "Data");
            var vaults = VaultContainerFactory.AllVaults(data);
            var source = Open(data, vaults);
            // Gives the admin user with password hash "hash" that the import test reads back under
            // ADMIN.
            source.SeedDatabase(SharedUserProfile.InitialAdmin("admin", "hash"), SharedLanguage.English());
            var session = ServerSession.Create("ADMIN");
            source.SessionSource.StoreSession(session);
            source.SessionSource.StoreSitting(ServerSitting.Create(session, "device-1", SharedClientType.Android));
            // One directory-sync mapping and one cloud sync config, both checked after import.
            source.AdSyncSource.SaveConfigs(SharedSyncSource.AdSync, new[] { new ServerAdSyncConfig("Staff", "/Staff", "", true, SharedAdSyncOptions.RecursiveMemberSearch, SharedSyncSource.AdSync) });
            source.AdSyncSource.SaveAzureConfig(new ServerAdAzureConfig("tenant", Guid.NewGuid(), "secret", Guid.NewGuid(), true, 3, 30, "", false));
            // Wait blocks until the workflow file is written, because Export is synchronous.
            vaults.WorkflowSourceVault.WriteWorkflowData(Workflow, "{\"steps\":1}").AsTask().Wait();

            var zip = Path.Combine(temp, "backup.fzip");
            // Exit code 0 means success; any extra flags go after the two paths.
            Assert.Equal(0, Run(new[] { "-e", server, zip }.Concat(extra).ToArray()));
            return zip;
        }

        [Fact]
        public void Export_writes_database_and_stored_files()
        {
            using var zip = ZipFile.OpenRead(Export());

            // source.data holds the database, and the stored session's login must appear in it.
            using (var reader = new StreamReader(zip.GetEntry("source.data").Open()))
                Assert.Contains("Login=\"ADMIN\"", reader.ReadToEnd());
            Assert.NotNull(zip.GetEntry("source.jdata"));
            // Stored files go under files/, in a folder named by the workflow's short GUID.
            Assert.NotNull(zip.GetEntry($"files/Workflows/{Workflow.ToShortGuid()}/workflow.json"));
        }

        [Fact]
        public void Export_with_dbonly_leaves_the_files_out()
        {
            using var zip = ZipFile.OpenRead(Export("-dbonly"));

            Assert.NotNull(zip.GetEntry("source.data"));
            Assert.DoesNotContain(zip.Entries, e => e.FullName.StartsWith("files/"));
        }

        [Fact]
        public void Import_restores_the_data_into_a_new_folder_and_backs_up_the_old_one()
        {
            var zip = Export();
            var target = Path.Combine(temp, "restored");
            // An existing Data folder with a marker file, which the import must move aside.
            Directory.CreateDirectory(Path.Combine(target, "Data"));
            File.WriteAllText(Path.Combine(target, "Data", "old.txt"), "old");

            Assert.Equal(0, Run("-i", zip, target));

            var data = Path.Combine(target, "Data");
            var vaults = VaultContainerFactory.AllVaults(data);
            var source = Open(data, vaults);
            Assert.Equal("hash", source.UserSource.GetUserOrNull("ADMIN").PasswordHash);
            Assert.Equal("ADMIN", Assert.Single(source.SessionSource.GetSittingsByDeviceId("device-1")).Session.Login);
            Assert.Equal("{\"steps\":1}", vaults.WorkflowSourceVault.ReadWorkflowData(Workflow).AsTask().Result);
            var syncConfig = Assert.Single(source.AdSyncSource.GetConfigs(SharedSyncSource.AdSync));
            Assert.Equal((true, SharedAdSyncOptions.RecursiveMemberSearch), (syncConfig.ExcludeDisabledUsers, syncConfig.AdSyncOptions));
            Assert.True(source.AdSyncSource.GetAdAzureConfigOrNull().ScheduleSync);
            // old.txt must exist exactly once, under a Data-backup_ folder. That shows it moved
            // with the old folder and was not kept in the new Data.
            Assert.Single(Directory.GetFiles(target, "old.txt", SearchOption.AllDirectories), f => f.Contains("Data-backup_"));
        }

        [Theory]
        [InlineData("-e", "only.zip")]          // no folder to export from
        [InlineData("-n", "admin", "pw", ".")]  // a new database needs -c (SQL Server)
        [InlineData("server", "-e", "backup.zip")] // a path before any flag
        public void Wrong_or_missing_arguments_give_invalid_operation(params string[] args)
        {
            // 2 is the exit code expected for every wrong or missing argument list.
            Assert.Equal(2, Run(args));
        }

        [Fact]
        public void Import_gives_file_locked_when_the_data_folder_cannot_be_moved_aside()
        {
            var zip = Path.Combine(temp, "backup.zip");
            File.WriteAllText(zip, "");
            Directory.CreateDirectory(Path.Combine(temp, "Data"));
            // The backup name is taken from the clock; a folder already holding it blocks the move
            // as a locked file does on Windows.
            foreach (var minute in new[] { 0, 1 })
                Directory.CreateDirectory(Path.Combine(temp, $"Data-backup_{DateTime.Now.AddMinutes(minute):dd-MM-yyyy-hhmm}", "x"));

            // 4 is the exit code expected when the data folder cannot be moved.
            Assert.Equal(4, Run("-i", zip, temp));
        }
    }
}
