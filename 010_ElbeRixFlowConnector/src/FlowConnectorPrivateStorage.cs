/*
 * Gives a connector its own folder on disk, with file operations relative to that folder. The
 * constructor picks the base folder once. It is Connectors\<type> under the Azure storage root
 * when WEBSITE_SITE_NAME is set, otherwise under CommonApplicationData\ElbeRix. A mutable current
 * path starts at the base, and every file method combines its argument with that path. SetSubPath
 * moves the current path into a subfolder and ResetPath moves it back. Because this is shared
 * instance state, WhileInPath restores the base even when its action throws.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ElbeRix.Flow.Connector
{
    public class FlowConnectorPrivateStorage : IFlowConnectorPrivateStorage
    {
        private readonly string basePath;
        private string currentPath;

        /// <summary>
        /// The folder name is the connector's ToString, so connectors whose ToString values match
        /// share one folder.
        /// </summary>
        public FlowConnectorPrivateStorage(IFlowConnector connector)
        {
            basePath = GetPathToStorage(connector.ToString());
            currentPath = basePath;
        }

        public FlowConnectorPrivateStorage(string connectorType)
        {
            basePath = GetPathToStorage(connectorType);
            currentPath = basePath;
        }

        private string GetPathToStorage(string connectorType)
        {
            // Check if running in Azure
            var dataFolderRoot = IsRunningInAzure()
                ? GetAzureDataFolderPath()
                : GetOnPremDataFolderPath();

            // On premises this gives, for example,
            // CommonApplicationData\ElbeRix\Connectors\<type>. The folder is created on first use
            // so later reads and writes need not check for it.
            var path = Path.Combine(dataFolderRoot, "Connectors", connectorType);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        private bool IsRunningInAzure()
        {
            // Any non-empty WEBSITE_SITE_NAME variable counts as running in Azure.
            return !string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("WEBSITE_SITE_NAME"));
        }

        private string GetAzureDataFolderPath()
        {
            var azureStorageRoot = GetAzureBasePath();
            var azureDataFolderRoot = Path.Combine(azureStorageRoot, "data", "ElberixFlow");
            // The on-premises root is used instead whenever the base path comes back empty.
            return string.IsNullOrEmpty(azureStorageRoot) ? GetOnPremDataFolderPath() : azureDataFolderRoot;
        }

        private string GetAzureBasePath()
        {
            string azureStorageRoot = System.Environment.GetEnvironmentVariable("APPSETTING_storagePath");
            // The order of preference is APPSETTING_storagePath, then HOME, then the fixed
            // C:\home. An empty storagePath counts as unset, but an empty HOME is returned as it
            // is.
            return string.IsNullOrEmpty(azureStorageRoot) ? (System.Environment.GetEnvironmentVariable("HOME") ?? @"C:\home") : azureStorageRoot;
        }

        private string GetOnPremDataFolderPath()
        {
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "ElbeRix");
        }

        /// <summary>
        /// Calls do not nest. SetSubPath always starts from the base, and the inner ResetPath
        /// returns to the base rather than to an outer subfolder.
        /// </summary>
        public void WhileInPath(string path, System.Action a)
        {
            SetSubPath(path);
            try
            {
                a();
            }
            finally
            {
                ResetPath();
            }
        }

        public Stream OpenRead(string fileName)
        {
            return File.OpenRead(Path.Combine(currentPath, fileName));
        }

        public byte[] ReadAllBytes(string filename)
        {
            return File.ReadAllBytes(Path.Combine(currentPath, filename));
        }

        public bool DirectoryExists(string directoryName)
        {
            return Directory.Exists(Path.Combine(currentPath, directoryName));
        }

        public bool Exists(string fileName)
        {
            return File.Exists(Path.Combine(currentPath, fileName));
        }

        /// <summary>
        /// Only files directly inside the current folder are listed, not subfolders. The folder is
        /// read again on each access.
        /// </summary>
        public IEnumerable<string> FileNames
        {
            get
            {
                var directory = new DirectoryInfo(currentPath);
                var files = directory.GetFiles();
                return files.Select(fi => fi.Name);
            }
        }

        public IEnumerable<FileInfo> Files => new DirectoryInfo(currentPath).GetFiles();

        public void SetSubPath(string instancePath)
        {
            // Each invalid path character becomes an underscore. The cleaned name is combined with
            // the base path, not the current one, and the folder is created if it is missing.
            instancePath = System.IO.Path.GetInvalidPathChars().Aggregate(instancePath, (current, invalidPathChar) => current.Replace(invalidPathChar, '_'));
            currentPath = Path.Combine(basePath, instancePath);
            if (!Directory.Exists(currentPath))
            {
                Directory.CreateDirectory(currentPath);
            }
        }

        public void ResetPath()
        {
            currentPath = basePath;
        }

        public Stream OpenWrite(string fileName)
        {
            // File.OpenWrite does not truncate, so writing fewer bytes than an existing file holds
            // leaves its old tail in place.
            return File.OpenWrite(Path.Combine(currentPath, fileName));
        }

        public void Delete(string fileName)
        {
            File.Delete(Path.Combine(currentPath, fileName));
        }

        public void TryDelete(string fileName)
        {
            try
            {
                // Any exception from the delete is swallowed, so this call never reports a
                // failure.
                File.Delete(Path.Combine(currentPath, fileName));
            }
            catch
            {
            }
        }

        public void DeleteAllFiles()
        {
            // ToList collects every name before the first file is deleted.
            foreach (var filename in FileNames.ToList())
            {
                File.Delete(Path.Combine(currentPath, filename));
            }
        }

        public string GetAbsolutPath(string filename)
        {
            // This only joins the names; the file does not need to exist.
            return Path.Combine(currentPath, filename);
        }

        public void WriteAllText(string filename, string text, bool allowFullAccess = false)
        {
            var file = new FileInfo(Path.Combine(currentPath, filename));
            // The text is written with Encoding.UTF8, which adds a byte order mark, and any
            // existing file is replaced.
            File.WriteAllText(file.FullName, text, System.Text.Encoding.UTF8);
            
            if (!allowFullAccess) return;

            var security = file.GetAccessControl();
            // Adds an Allow rule giving the World well-known SID full control, alongside the
            // file's existing rules.
            security.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
            file.SetAccessControl(security);
        }
    }
}
