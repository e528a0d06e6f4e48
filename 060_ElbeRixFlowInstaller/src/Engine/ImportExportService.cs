/*
 * Backs up and restores a Flow server's storage by running an external exporter tool and returning
 * its exit code. The dialog-driven entry points show a warning or a file dialog, then the WithForm
 * methods run Import or Export on a background task behind a modal loading form. Import and Export
 * prefer the tool in the server's bin folder and fall back to the copy in the current directory.
 * RunProcessAsync starts the tool, sends its output to the logger and waits for it to exit, and an
 * exit code of 0 means success.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Forms;
using ElbeRix.Flow.Server.Export;
using ElbeRix.Framework.Diagnostic.Log;
using System.Threading.Tasks;
using System.Diagnostics;

namespace ElbeRix.Flow.Installer.Engine
{
    static class ImportExportService
    {
        private const string ELBERIX_FLOW_SERVER_EXPORT_TOOL = "ElbeRix.Flow.Server.ExporterTool.exe";
        private const string BIN_ELBERIX_FLOW_SERVER_EXPORT_TOOL = @"bin\" + ELBERIX_FLOW_SERVER_EXPORT_TOOL;

        public static int ImportWithForm(INcLogger logger, String serverPath, String storagePath, String backupPath, IServerManager serverManager, string siteAppPoolName)
        {
            var loadingForm = new LoadingForm("Importing...");
            // Stays nonzero when the export tool cannot be run at all.
            var result = -1;

            // The work runs on a thread-pool task so the modal dialog stays responsive, and
            // ShowDialog returns once the task sets DialogResult.
            loadingForm.SetLoadingTask(Task.Run(async () =>
            {
                loadingForm.UpdateStatus("Importing database...");
                {
                    result = await Import(logger, serverPath, storagePath, backupPath);
                    // The app pool is recycled after every import, whatever the exit code, so the
                    // site reloads the restored storage.
                    serverManager.Recycle(siteAppPoolName);
                    loadingForm.DialogResult = DialogResult.OK;
                }
            }));
            loadingForm.ShowDialog();
            return result;
        }

        public static async Task<int> Import(INcLogger logger, String serverPath, String storagePath, String backupPath)
        {
            // The server's own tool wins when present; otherwise the tool that ships beside the
            // installer is used.
            if (ServerSupportsSelfExport(serverPath))
            {
                // For import the tool gets -i followed by the backup file and then the storage
                // folder: source first, target second.
                return await RunProcessAsync(logger, Path.Combine(serverPath, BIN_ELBERIX_FLOW_SERVER_EXPORT_TOOL),
                    $"-i {QuoteArgument(backupPath)} {QuoteArgument(storagePath)}");
            }

            return await RunProcessAsync(logger, Path.Combine(Environment.CurrentDirectory, ELBERIX_FLOW_SERVER_EXPORT_TOOL),
                $"-i {QuoteArgument(backupPath)} {QuoteArgument(storagePath)}");
        }

        public static void Import(INcLogger logger, String serverPath, String storagePath, IServerManager serverManager, string appPoolName)
        {
            // Cancelling either the warning or the file dialog returns before any import starts.
            if (MessageBox.Show("This will remove all files and data currently in installation.", "WARNING", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                return;

            var openFileDialog = new OpenFileDialog
            {
                Filter = "Flow Zip (*.fzip)|*.fzip"
            };

            using (openFileDialog)
            {
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;

                // The raw exit code is cast to ExitCodeEnum, and 0 is taken to be Success, as in
                // Export.
                var exitCode = (ExitCodeEnum)ImportWithForm(logger, serverPath, storagePath, openFileDialog.FileName, serverManager, appPoolName);

                // FileLocked (the storage folder was locked) gets its own message; any other nonzero exit code is reported as
                // a failure with its code.
                if (exitCode == ExitCodeEnum.FileLocked)
                {
                    MessageBox.Show($@"Import Failed because the storage folder was locked, please close all processes accessing the storage folder: {storagePath}", "Import", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (exitCode != ExitCodeEnum.Success)
                {
                    MessageBox.Show($"Import Failed (exit code {(int)exitCode})", "Import", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                    MessageBox.Show("Import Successful", "Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public static int ExportWithForm(INcLogger logger, String serverPath, String storagePath, String backupPath)
        {
            var loadingForm = new LoadingForm("Exporting...");
            // Stays nonzero when the export tool cannot be run at all.
            var result = -1;
            loadingForm.SetLoadingTask(Task.Run(async () =>
            {
                loadingForm.UpdateStatus("Exporting database...");
                result = await Export(logger, serverPath, storagePath, backupPath);
                loadingForm.DialogResult = DialogResult.OK;
            }));
            loadingForm.ShowDialog();
            return result;
        }

        public static async Task<int> Export(INcLogger logger, String serverPath, String storagePath, String backupPath)
        {
            if (ServerSupportsSelfExport(serverPath))
            {
                // For export the order is reversed from import: -e, then the storage folder
                // (source), then the backup file (target).
                return await RunProcessAsync(logger, Path.Combine(serverPath, BIN_ELBERIX_FLOW_SERVER_EXPORT_TOOL), $"-e {QuoteArgument(storagePath)} {QuoteArgument(backupPath)}");
            }

            return await RunProcessAsync(logger, Path.Combine(Environment.CurrentDirectory, ELBERIX_FLOW_SERVER_EXPORT_TOOL), $"-e {QuoteArgument(storagePath)} {QuoteArgument(backupPath)}");
        }

        /// <summary>
        /// Quotes one argument under the usual Windows command-line rules: backslashes right before
        /// a quote are doubled and the quote is escaped, and trailing backslashes are doubled so
        /// they cannot escape the closing quote. For example, a"b becomes "a\"b", C:\x\ becomes
        /// "C:\x\\", and null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null) return "\"\"";
            var escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }

        private static async Task<int> RunProcessAsync(INcLogger logger, string fileName, string argument)
        {
            var tcs = new TaskCompletionSource<bool>();

            var process = new Process
            {
                StartInfo =
                {
                    FileName = fileName,
                    Arguments = argument,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                },
                EnableRaisingEvents = true
            };

            process.OutputDataReceived += (sender, args) =>
            {
                logger.LogInfo(args.Data);
            };

            process.Start();

            // Standard output is read to its end before waiting for exit; if the child filled the
            // redirected pipe and no one read it, the child would block and WaitForExit would
            // never return.
            while (!process.StandardOutput.EndOfStream)
            {
                var line = await process.StandardOutput.ReadLineAsync();
                logger.LogInfo(line);
            }

            // WaitForExit blocks, so it runs on a thread-pool thread to keep the caller's async
            // flow free.
            await Task.Run(() => { process.WaitForExit(); });

            // ExitCode is read before Dispose, since the process object cannot be queried after it
            // is disposed.
            var exitCode = process.ExitCode;

            tcs.SetResult(true);
            process.Dispose();

            return exitCode;
        }

        private static bool ServerSupportsSelfExport(string serverPath)
        {
            // Self-export is detected only by the tool's file existing under serverPath\bin.
            return File.Exists(Path.Combine(serverPath, BIN_ELBERIX_FLOW_SERVER_EXPORT_TOOL));
        }

        public static void Export(INcLogger logger, String serverPath, String storagePath)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "Flow Zip (*.fzip)|*.fzip",
                OverwritePrompt = true,
                AddExtension = true,
                DefaultExt = ".fzip"
            };

            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            var exitCode = ExportWithForm(logger, serverPath, storagePath, saveFileDialog.FileName);
            saveFileDialog.Dispose();

            // Any nonzero code, including the -1 left when the tool never ran, is reported as a
            // failure.
            if (exitCode != 0)
            {
                MessageBox.Show($"Export Failed (exit code {exitCode})", "Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            MessageBox.Show("Export Successful", "Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
