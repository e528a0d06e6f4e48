/*
 * Keeps one HKLM subkey per installed server instance under
 * SOFTWARE\WOW6432Node\Elberix\FlowServer, named by the instance Id GUID and holding its name,
 * site, path, versions and directories as string values, and also probes the machine for IIS,
 * ASP.NET 4, URL Rewrite and DISM features. Every public instance operation goes through Execute,
 * which opens the tree, hands the FlowServer key to one private worker and closes the keys
 * afterwards. On first use Execute builds the tree from IIS applications that still hold a server
 * package. Reading instances also migrates older subkeys named by instance name into GUID-named
 * ones, and results must be fully read inside the callback because the key is closed once it
 * returns.
 */
using Microsoft.Web.Administration;
using Microsoft.Win32;
using ElbeRix.Flow.Installer.Engine.Containers;
using NuGet.Versioning;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;

namespace ElbeRix.Flow.Installer.Engine
{
    public static class RegistryService
    {
        /// <summary>
        /// GetInstances returns an array, so the caller gets data read before Execute closes the
        /// key; an empty FlowServer key gives an empty sequence.
        /// </summary>
        public static IEnumerable<InstanceConfig> GetServers() => Execute(GetInstances);

        public static void AddServer(InstanceConfig config) => Execute(key => AddEntry(config, key));

        /// <summary>
        /// Rejects, with ArgumentException, any config whose InstanceName matches a stored instance
        /// name, even under a different Id; ServerBaseUrl is written only when it has
        /// non-whitespace text, so later reads may get null for it.
        /// </summary>
        private static void AddEntry(InstanceConfig config, RegistryKey flowServer)
        {
            // Check for existing value
            if (flowServer.GetSubKeyNames().Any(name => GetStoredInstanceName(flowServer, name) == config.InstanceName))
                throw new ArgumentException($"{config.InstanceName} already exists");

            // CreateSubKey opens the subkey when it already exists, so an Id that is already
            // stored under a different name has its values overwritten instead of failing.
            var subKey = flowServer.CreateSubKey(config.Id.ToString(), RegistryKeyPermissionCheck.ReadWriteSubTree);
            subKey.SetValue(RegistryValues.INSTANCE_NAME, config.InstanceName, RegistryValueKind.String);
            subKey.SetValue(RegistryValues.SERVER_SITE_NAME, config.SiteName, RegistryValueKind.String);
            subKey.SetValue(RegistryValues.APPLICATION_PATH, config.ApplicationPath, RegistryValueKind.String);
            subKey.SetValue(RegistryValues.VERSION, config.Version.ToString(), RegistryValueKind.String);
            subKey.SetValue(RegistryValues.DIRECTORY, config.Directory, RegistryValueKind.String);
            subKey.SetValue(RegistryValues.STORAGE_DIRECTORY, config.StorageDirectory, RegistryValueKind.String);
            if (!string.IsNullOrWhiteSpace(config.ServerBaseUrl))
                subKey.SetValue(RegistryValues.SERVER_BASE_URL, config.ServerBaseUrl, RegistryValueKind.String);

            subKey.Close();
        }

        /// <summary>
        /// Falls back to the subkey name when the subkey or its InstanceName value is missing;
        /// older-format subkeys are named by instance name, so both formats compare alike.
        /// </summary>
        private static string GetStoredInstanceName(RegistryKey flowServer, string name)
        {
            using var subKey = flowServer.OpenSubKey(name);
            return subKey?.GetValue(RegistryValues.INSTANCE_NAME)?.ToString() ?? name;
        }

        /// <summary>
        /// UpdateServer and UpdatePortal share UpdateEntry, which picks the property to write by
        /// the value name it is given.
        /// </summary>
        public static void UpdateServer(InstanceConfig config) => Execute(key => UpdateEntry(config, key, RegistryValues.VERSION));

        public static void UpdatePortal(InstanceConfig config) => Execute(key => UpdateEntry(config, key, RegistryValues.PORTAL2_VERSION));

        public static void UpdateDirectories(InstanceConfig config) =>
            Execute(key =>
            {
                // OpenSubKey returns null when no subkey has this Id, and the next SetValue then
                // throws NullReferenceException; UpdateEntry and SetBaseUrl behave the same way.
                var subKey = key.OpenSubKey(config.Id.ToString(), RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
                subKey.SetValue(RegistryValues.DIRECTORY, config.Directory);
                subKey.SetValue(RegistryValues.STORAGE_DIRECTORY, config.StorageDirectory);
                subKey.Close();
            });

        private static void UpdateEntry(InstanceConfig config, RegistryKey flowServer, string value)
        {
            var subKey = flowServer.OpenSubKey(config.Id.ToString(), RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
            // A Version object is stored as its ToString text; any value name other than VERSION
            // writes Portal2Version.
            subKey.SetValue(value, value == RegistryValues.VERSION ? config.Version : config.Portal2Version);
            subKey.Close();
        }

        public static void SetBaseUrl(InstanceConfig config) => Execute(key => SetBaseUrl(config, key));

        private static void SetBaseUrl(InstanceConfig config, RegistryKey flowServer)
        {
            // An empty or whitespace ServerBaseUrl leaves any stored URL in place rather than
            // clearing it.
            if (string.IsNullOrWhiteSpace(config.ServerBaseUrl))
                return;

            var subKey = flowServer.OpenSubKey(config.Id.ToString(), RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
            subKey.SetValue(RegistryValues.SERVER_BASE_URL, config.ServerBaseUrl);
            subKey.Close();
        }

        public static void RemoveServer(InstanceConfig config) => Execute(key => RemoveEntry(config, key));

        private static void RemoveEntry(InstanceConfig config, RegistryKey flowServer)
        {
            // The lookup uses config.Id, so only GUID-named subkeys can match; DeleteSubKey then
            // removes that subkey with all of its values.
            if (!flowServer.GetSubKeyNames().Contains(config.Id.ToString()))
                throw new ArgumentException($"{config.Id} does not exist");

            flowServer.DeleteSubKey(config.Id.ToString());
        }

        /// <summary>
        /// Adapts a void callback to the generic overload by returning null.
        /// </summary>
        private static void Execute(Action<RegistryKey> action)
        {
            Execute<object>(key =>
            {
                action(key);
                return null;
            });
        }

        /// <summary>
        /// Opens HKLM\SOFTWARE\WOW6432Node\Elberix\FlowServer with full control and passes it to
        /// the callback. If either Elberix or FlowServer is missing, the tree is created first,
        /// which also imports instances found in IIS.
        /// </summary>
        private static TResult Execute<TResult>(Func<RegistryKey, TResult> func)
        {
            // Both parents are required; if SOFTWARE or WOW6432Node cannot be opened, the call
            // ends with NullReferenceException before anything is created.
            var software = Registry.LocalMachine.OpenSubKey("SOFTWARE", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl)
                ?? throw new NullReferenceException();
            var wow6432Node = software.OpenSubKey("WOW6432Node", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl)
                ?? throw new NullReferenceException();
            var flowServer = wow6432Node.OpenSubKey("Elberix", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

            // Initialize registry tree
            if (flowServer == null)
            {
                // InitializeTree creates Elberix and FlowServer together, so both can be reopened
                // afterwards; when only FlowServer is missing, the second branch runs and
                // CreateSubKey simply reopens the existing Elberix.
                InitializeTree(wow6432Node);
                flowServer = wow6432Node.OpenSubKey("Elberix", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
            }

            var servers = flowServer.OpenSubKey("FlowServer", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

            // Initialize registry tree
            if (servers == null)
            {
                InitializeTree(wow6432Node);
                servers = flowServer.OpenSubKey("FlowServer", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
            }

            // The callback runs while all four keys are open; anything it returns lazily would
            // later read a closed key.
            var result = func(servers);

            servers.Close();
            flowServer.Close();
            software.Close();
            wow6432Node.Close();

            return result;
        }

        private static IEnumerable<InstanceConfig> GetInstances(RegistryKey flowServer)
        {
            // ToArray forces every subkey to be read and migrated inside Execute while the key is
            // still open.
            return flowServer.GetSubKeyNames().Select(instance =>
            {
                var CurrentSubkey = flowServer.OpenSubKey(instance, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
                // A subkey name that parses as a GUID marks the new format; otherwise the name
                // itself is the instance name and a fresh Id is generated.
                var newFormat = Guid.TryParse(instance, out var id);
                var config = new InstanceConfig
                {
                    Id = newFormat ? id : Guid.NewGuid(),
                    InstanceName = newFormat ? CurrentSubkey.GetValue(RegistryValues.INSTANCE_NAME).ToString() : instance,
                    SiteName = CurrentSubkey.GetValue(RegistryValues.SERVER_SITE_NAME).ToString(),
                    ApplicationPath = CurrentSubkey.GetValue(RegistryValues.APPLICATION_PATH).ToString(),
                    Version = Version.Parse(CurrentSubkey.GetValue(RegistryValues.VERSION).ToString()),
                    ServerBaseUrl = CurrentSubkey.GetValue(RegistryValues.SERVER_BASE_URL)?.ToString(),
                    Portal2Version = CurrentSubkey.GetValue(RegistryValues.PORTAL2_VERSION) != null ? Version.Parse(CurrentSubkey.GetValue(RegistryValues.PORTAL2_VERSION).ToString()) : Version.Parse("0.0.0.0"),
                    Directory = CurrentSubkey.GetValue(RegistryValues.DIRECTORY) != null ? CurrentSubkey.GetValue(RegistryValues.DIRECTORY).ToString() : string.Empty,
                    StorageDirectory = CurrentSubkey.GetValue(RegistryValues.STORAGE_DIRECTORY) != null ? CurrentSubkey.GetValue(RegistryValues.STORAGE_DIRECTORY).ToString() : string.Empty
                };
                CurrentSubkey.Close();

                if (newFormat) return config;

                // this is an older format, transfer to the new format and save again
                flowServer.DeleteSubKey(instance);
                // The old subkey was deleted just before this; if it were still there,
                // GetStoredInstanceName would fall back to its name, e.g. "Prod", and AddEntry
                // would reject the config as already existing.
                AddEntry(config, flowServer);
                UpdateEntry(config, flowServer, RegistryValues.PORTAL2_VERSION);
                return config;
            }).ToArray();
        }

        /// <summary>
        /// Reads a value from the first instance subkey only; no subkeys, a missing subkey or
        /// value, or any exception all yield an empty string.
        /// </summary>
        private static string GetValueForKey(string key, RegistryKey flowServer)
        {
            try
            {
                var instanceName = flowServer.GetSubKeyNames().First();
                var regKey = flowServer.OpenSubKey(instanceName, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
                if (regKey == null)
                    return string.Empty;

                return regKey.GetValue(key) == null ? string.Empty : regKey.GetValue(key).ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gathers the IIS instances before creating any keys, then adds each one under the new
        /// FlowServer key; the parameter named software receives the WOW6432Node key.
        /// </summary>
        private static void InitializeTree(RegistryKey software)
        {
            var servers = ObsoleteGetServers();

            var elberix = software.CreateSubKey("Elberix");
            var flowServer = elberix.CreateSubKey("FlowServer");
            foreach (var server in servers)
            {
                AddEntry(server, flowServer);
            }

            flowServer.Close();
            elberix.Close();
        }

        /// <summary>
        /// Scans every IIS site for non-root applications whose first virtual directory exists and
        /// holds an ElbeRix.Flow.Server*.nupkg file; ToArray runs the query before ServerManager is
        /// disposed at the end of the method.
        /// </summary>
        private static IEnumerable<InstanceConfig> ObsoleteGetServers()
        {
            using var serverManager = new ServerManager();
            return serverManager.Sites.SelectMany(s =>
            {
                return s.Applications.Where(a => !string.IsNullOrEmpty(a.Path.Trim('/')))
                    .Where(a => Directory.Exists(a.VirtualDirectories[0].PhysicalPath)
                                && Directory.EnumerateFiles(a.VirtualDirectories[0].PhysicalPath, "ElbeRix.Flow.Server*.nupkg").Any())
                    .Select(a =>
                    {
                        // The file taken here is the server package matched by the filter above.
                        // Its full path is passed on and the file is deleted after its version is
                        // read.
                        var file = Directory.EnumerateFiles(a.VirtualDirectories[0].PhysicalPath, "ElbeRix.Flow.Server*.nupkg", SearchOption.TopDirectoryOnly).FirstOrDefault();
                        // A null result is dropped by the Where that follows SelectMany.
                        if (string.IsNullOrEmpty(file)) { return default; }

                        // The second item of GetPackageInfo is taken as the package version, and
                        // its Version property becomes the stored System.Version.
                        NuGetVersion version = PackageService.GetPackageInfo(Path.Combine(a.VirtualDirectories[0].PhysicalPath, file)).Item2;
                        // The instance name is the second-to-last path segment:
                        // D:\Flow\Prod\Server splits into D:, Flow, Prod, Server, which gives
                        // Prod, while a trailing backslash adds an empty last part and gives
                        // Server.
                        var parts = a.VirtualDirectories[0].PhysicalPath.Split('\\');
                        File.Delete(file);

                        return new InstanceConfig
                        {
                            Id = Guid.NewGuid(),
                            InstanceName = parts[parts.Length - 2],
                            ApplicationPath = a.Path,
                            SiteName = s.Name,
                            Version = version.Version
                        };
                    });
            }).Where(s => s != null)
            .ToArray();
        }

        /// <summary>
        /// True only when the ASP.NET key has a subkey whose name starts with "4", e.g.
        /// "4.0.30319.0", and the first such subkey has an AssemblyVersion value; a missing ASP.NET
        /// key gives false through the ?? operator.
        /// </summary>
        public static bool GetAspNet() => Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET", RegistryKeyPermissionCheck.ReadSubTree)
                ?.Let(key => key.GetSubKeyNames().FirstOrDefault(x => x.StartsWith("4"))
                    .Let(version =>
                    {
                        if (version == null)
                        {
                            key.Close();
                            return false;
                        }

                        var regKey = key.OpenSubKey(version);
                        var result = regKey.GetValueNames().Contains("AssemblyVersion");
                        regKey.Close();
                        key.Close();
                        return result;
                    })
                ) ?? false;

        /// <summary>
        /// Only the presence of a Version value under the URL Rewrite key is checked, not its
        /// content.
        /// </summary>
        public static bool GetUrlRewrite() => Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\IIS Extensions\URL Rewrite", RegistryKeyPermissionCheck.ReadSubTree)
                ?.Let(key =>
                {
                    var result = key.GetValueNames().Contains("Version");
                    key.Close();
                    return result;
                }) ?? false;

        /// <summary>
        /// IIS counts as installed when InetStp has a MajorVersion value.
        /// </summary>
        public static bool GetIIS() => Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\InetStp", RegistryKeyPermissionCheck.ReadSubTree)
                ?.Let(key =>
                {
                    var result = key.GetValueNames().Contains("MajorVersion");
                    key.Close();
                    return result;
                }) ?? false;

        /// <summary>
        /// Each of these four checks starts DISM anew and scans its full feature list.
        /// </summary>
        public static bool GetWcf() => HasServerFeatureByDismName("WCF-HTTP-Activation45");

        public static bool GetWindowsAuthentication() => HasServerFeatureByDismName("IIS-WindowsAuthentication");

        public static bool GetDynamicCompression() => HasServerFeatureByDismName("IIS-HttpCompressionDynamic");

        public static bool GetApplicationInit() => HasServerFeatureByDismName("IIS-ApplicationInit");

        /// <summary>
        /// Pairs each "Feature Name : X" line of DISM output with the line after it, which counts
        /// as enabled only if it reads exactly "State : Enabled"; the name lookup is exact and
        /// case-sensitive, and an absent name gives false.
        /// </summary>
        private static bool HasServerFeatureByDismName(string featureName)
        {
            // DISM.exe /Online /Get-Features
            var dismPath = Path.Combine(Environment.SystemDirectory, "Dism.exe");
            const string dismArguments = "/online /Get-Features";
            var features = new Dictionary<string, bool>();

            using (var process = new Process
            {
                StartInfo =
                {
                    FileName = dismPath,
                    Arguments = dismArguments,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true,
                    Verb = "runas"
                },
                EnableRaisingEvents = true
            })
            {
                process.OutputDataReceived += (sender, args) =>
                {
                    Console.WriteLine(args.Data);
                };

                process.Start();
                while (!process.StandardOutput.EndOfStream)
                {
                    var line = process.StandardOutput.ReadLine();
                    if (line.StartsWith("Feature Name : "))
                    {
                        var state = process.StandardOutput.ReadLine().Equals("State : Enabled");
                        // Dictionary.Add throws if DISM lists the same feature name twice.
                        features.Add(line.Substring("Feature Name : ".Length), state);
                    }
                }

                // WaitForExit runs after standard output reaches its end, so the process has
                // finished before the using block disposes it.
                process.WaitForExit();
            }

            // The parsed table is written as "Name : True/False" lines, replacing the file's
            // contents on every call.
            File.WriteAllLines("C:/temp.txt", features.Select(kvp => kvp.Key + " : " + kvp.Value.ToString()));
            return features.ContainsKey(featureName) && features[featureName];
        }
    }
}
