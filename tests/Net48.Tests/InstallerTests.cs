/*
 * Runs the installer's InstallService end to end against IIS configuration, a service database and
 * an event log kept as files in a temporary folder per test, with registry keys created so its
 * host checks pass. Packages are built as zip files holding a manifest, a config file and an
 * assembly named as the server, then installed, upgraded, uninstalled or extended under an
 * environment name unique to the test. Other tests drive the main form and the settings form
 * against an installed instance, and Dispose removes the registry entries and the folder.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Flow.Installer;
using ElbeRix.Flow.Installer.Controls;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Forms.EditInstallationSettingsForm;
using ElbeRix.Framework.Diagnostic.Log;
using Microsoft.Web.Administration;
using Microsoft.Win32;
using ServiceControlManager;

namespace Net48.Tests;

// The installer (060) on the IIS and service control manager stand-ins, Mono's registry and event log,
// with component packages made here and the exporter tool (013) run as a process.
public class InstallerTests : IDisposable
{
    /// <summary>
    /// xUnit constructs the class anew for each test, so every test gets its own folder.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "installer-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Not readonly because the dotted-name test rewrites it before installing; the random suffix
    /// keeps instances of different tests apart in the registry, which outlives the temporary
    /// folder.
    /// </summary>
    private string env = "Test " + Guid.NewGuid().ToString("N").Substring(0, 8);
    private readonly NcLoggerEmpty logger = new NcLoggerEmpty();

    public InstallerTests()
    {
        // The variables are set before the ServerManager below opens its configuration, so
        // applicationHost.xml is written inside this folder.
        Directory.CreateDirectory(Path.Combine(dir, "packages"));
        Environment.SetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG", Path.Combine(dir, "applicationHost.xml"));
        Environment.SetEnvironmentVariable("SERVICE_CONTROL_MANAGER_DB", Path.Combine(dir, "services.xml"));
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(dir, "eventlog"));
        // what the installer checks of the host: IIS with URL Rewrite and ASP.NET 4
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\InetStp").SetValue("MajorVersion", 10);
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\IIS Extensions\URL Rewrite").SetValue("Version", "7.2");
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\ASP.NET\4.0.30319.0").SetValue("AssemblyVersion", "4.0.0.0");
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\WOW6432Node").Close();
        using var iis = new ServerManager();
        // Every install targets this site by name; its port matches the ServerBaseUrl that Install
        // passes.
        iis.Sites.Add("Default Web Site", Path.Combine(dir, "wwwroot"), 8080);
        iis.CommitChanges();
    }

    public void Dispose()
    {
        // Registry entries are not under the temporary folder, so instances with this test's
        // environment name are removed explicitly; IIS, service and event log files go with the
        // folder.
        foreach (var instance in RegistryService.GetServers().Where(s => s.InstanceName == env))
            RegistryService.RemoveServer(instance);
        Directory.Delete(dir, true);
    }

    // a package as the feed serves it: its manifest, a web.config and the server assembly (any with a 6.12 version)
    private string Package(string id, string version, string file, string content)
    {
        // Named id.version.nupkg in the packages folder, which is also the feed the first test
        // reads.
        var path = Path.Combine(dir, "packages", $"{id}.{version}.nupkg");
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
        using (var w = new StreamWriter(zip.CreateEntry(id + ".nuspec").Open()))
            w.Write($"<package><metadata><id>{id}</id><version>{version}</version><authors>a</authors><description>d</description></metadata></package>");
        using (var w = new StreamWriter(zip.CreateEntry(file).Open()))
            w.Write(content);
        zip.CreateEntryFromFile(typeof(NuGet.Versioning.NuGetVersion).Assembly.Location, "bin/ElbeRix.Flow.Server.dll");
        return path;
    }

    /// <summary>
    /// storagePath starts empty, and the install and upgrade tests expect the environment's data
    /// folder written into it; marker gives each version's config its own value.
    /// </summary>
    private string ServerPackage(string version, string marker) => Package("ElbeRix.Flow.Server", version, "web.config",
        $"<configuration><appSettings><add key=\"storagePath\" value=\"\"/><add key=\"ssoCommonSecret\" value=\"\"/><add key=\"marker\" value=\"{marker}\"/></appSettings></configuration>");

    /// <summary>
    /// The install tests expect the server URL in this config file once the service is installed.
    /// </summary>
    private IPackageWrapper Service() => new PackageService().GetLocalPackage(PackageType.Service, Package("ElbeRix.Flow.Server.WinService", "6.12.1",
        "ElbeRix.Flow.Server.WinService.exe.Config", "<configuration><appSettings><add key=\"ServerAddress\" value=\"\"/></appSettings></configuration>"));

    private IPackageWrapper Server(string version, string marker) => new PackageService().GetLocalPackage(PackageType.Server, ServerPackage(version, marker));

    /// <summary>
    /// Packages are keyed by their type, so passing two of the same type would make ToDictionary
    /// throw.
    /// </summary>
    private async Task<InstallResult> Install(params IPackageWrapper[] packages)
    {
        using var iis = new DotNetServerManager();
        var config = new InstallConfig
        {
            EnvironmentName = env, ApplicationPath = Path.Combine(dir, "app"), StoragePath = Path.Combine(dir, "data"),
            ServerBaseUrl = "http://localhost:8080/", SsoCommonSecret = "secret", AdminUsername = "admin", AdminPassword = "admin",
            SelectedSite = iis.Site("Default Web Site"), Packages = packages.ToDictionary(p => p.PackageType),
        };
        // The progress callback is ignored.
        return await new InstallService(iis, logger, new InstallToolsWrappers(logger)).Install(config, s => { });
    }

    /// <summary>
    /// Spaces in the environment name become dots, plus ".Server": "Test 1a2b3c4d" gives
    /// "Test.1a2b3c4d.Server".
    /// </summary>
    private string AppName => env.Replace(' ', '.') + ".Server";

    [Fact]
    public async Task InstallPutsTheFilesInPlaceAndRegistersSiteServiceAndInstance()
    {
        var service = Service();

        // the server from the package source the installer has by default: the folder "packages" in the working folder
        ServerPackage("6.12.1", "v1");
        // The package from the line above is only written to disk; the installer has to find it
        // through its feed rather than being handed it.
        ElbeRix.Flow.Installer.Properties.Settings.Default["NugetServer"] = "packages";
        var cwd = Environment.CurrentDirectory;
        // The working folder is process-wide, so it is restored in finally.
        Environment.CurrentDirectory = dir;
        InstallResult result;
        try
        {
            var feed = new PackageService();
            await feed.TryLoadRepository();
            // TryLoadRepository runs before GetLatestPackage, which finds 6.12.1 as the only
            // server version present.
            result = await Install(feed.GetLatestPackage(PackageType.Server), service);
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
        }

        // Components go under app/<environment>/<component> and data under data/<environment>.
        var serverFolder = Path.Combine(dir, "app", env, "Server");
        Assert.True(File.Exists(Path.Combine(serverFolder, "bin", "ElbeRix.Flow.Server.dll")));
        Assert.Equal($"http://localhost:8080/{AppName}", result.Url);
        var app = new ServerManager().Sites["Default Web Site"].Applications["/" + AppName];
        Assert.Equal(serverFolder, app.VirtualDirectories[0].PhysicalPath);
        Assert.Contains("storagePath\" value=\"" + Path.Combine(dir, "data", env), File.ReadAllText(Path.Combine(serverFolder, "web.config")));
        // The service is named after the environment plus " Service" and must be running.
        Assert.Equal(ServiceState.Running, Scm.Get(env + " Service").State);
        Assert.Contains(result.Url, File.ReadAllText(Path.Combine(dir, "app", env, "Service", "ElbeRix.Flow.Server.WinService.exe.Config")));
        var instance = RegistryService.GetServers().Single(s => s.InstanceName == env);
        // The registered version is the package's 6.12.1 with a fourth part of 0.
        Assert.Equal(new Version(6, 12, 1, 0), instance.Version);
        Assert.True(Directory.Exists(Path.Combine(dir, "data", env, "Data")));
    }

    [Fact]
    public async Task InstallIntoAFolderThatCannotBeWrittenFails()
    {
        // A file where the app folder should go makes creating that folder fail with an
        // IOException.
        File.WriteAllText(Path.Combine(dir, "app"), "a file, not a folder");

        await Assert.ThrowsAnyAsync<IOException>(() => Install(Server("6.12.1", "v1")));

        // A failed install must leave no registry entry for the environment.
        Assert.DoesNotContain(RegistryService.GetServers(), s => s.InstanceName == env);
    }

    [Fact]
    public async Task UpgradeBacksUpThroughTheExporterToolAndRestoresTheData()
    {
        await Install(Server("6.12.1", "v1"));
        var instance = RegistryService.GetServers().Single(s => s.InstanceName == env);
        var appPath = Path.Combine(dir, "app", env);
        // the installer runs the exporter tool beside it when the server has none
        var root = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up to the folder holding Elberix.slnx to locate the exporter tool's build output.
        while (!File.Exists(Path.Combine(root, "Elberix.slnx")))
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        var tool = Path.Combine(dir, "ElbeRix.Flow.Server.ExporterTool.exe");
        // A shell script under the .exe name, in the working folder set below, forwards its
        // arguments to the tool's DLL through dotnet; chmod makes it executable.
        File.WriteAllText(tool, $"#!/bin/sh\nexec dotnet \"{root}/013_ElbeRixFlowServerExporterTool/bin/Debug/net10.0/ElbeRix.Flow.Server.ExporterTool.dll\" \"$@\"\n");
        Process.Start("chmod", $"+x \"{tool}\"").WaitForExit();
        var cwd = Environment.CurrentDirectory;
        Environment.CurrentDirectory = dir;
        try
        {
            using var iis = new DotNetServerManager();
            // Only the server package is upgraded, to 6.12.2 with marker v2.
            var config = new UpgradeConfig { InstanceConfig = instance, AppPath = appPath, StoragePath = Path.Combine(dir, "data", env),
                Packages = new Dictionary<PackageType, IPackageWrapper> { [PackageType.Server] = Server("6.12.2", "v2") } };

            // Upgrade gets the new version and the version read from the registry.
            var result = await new InstallService(iis, logger, new InstallToolsWrappers(logger)).Upgrade(config, new Version(6, 12, 2), instance.Version, false, s => { });

            // None of the backup, import or validation error flags may be set.
            Assert.False(result.ImportError || result.BackupError || result.ValidationError);
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
        }
        // The backup file is named with today's date as day-month-year, and the old data is kept
        // once as a Data-backup_* folder beside a fresh Data folder.
        Assert.True(File.Exists(Path.Combine(appPath, $"backup_{DateTime.Today:dd-MM-yyyy}.fzip")));
        Assert.Single(Directory.GetDirectories(Path.Combine(dir, "data", env), "Data-backup_*"));
        Assert.True(Directory.Exists(Path.Combine(dir, "data", env, "Data")));
        var webConfig = File.ReadAllText(Path.Combine(appPath, "Server", "web.config"));
        // The new package's web.config starts with an empty storagePath, so the upgrade must write
        // the data folder into it again.
        Assert.Contains("storagePath\" value=\"" + Path.Combine(dir, "data", env), webConfig);
        // The registry now records 6.12.2.
        Assert.Equal(new Version(6, 12, 2), RegistryService.GetServers().Single(s => s.InstanceName == env).Version);
    }

    [Fact]
    public async Task UninstallRemovesFilesSiteAndInstance()
    {
        await Install(Server("6.12.1", "v1"));
        var instance = RegistryService.GetServers().Single(s => s.InstanceName == env);
        using var iis = new DotNetServerManager();

        // The test then expects the server files, data folder, IIS application and registry entry
        // all to be gone.
        await new InstallService(iis, logger, new InstallToolsWrappers(logger)).Uninstall(iis.Site("Default Web Site"), "/" + AppName, instance, true, iis);

        Assert.False(Directory.Exists(Path.Combine(dir, "app", env, "Server")));
        Assert.False(Directory.Exists(Path.Combine(dir, "data", env)));
        Assert.Null(new ServerManager().Sites["Default Web Site"].Applications["/" + AppName]);
        Assert.DoesNotContain(RegistryService.GetServers(), s => s.InstanceName == env);
    }

    [Fact]
    public async Task MainFormListsTheInstanceWithItsComponents()
    {
        await Install(Server("6.12.1", "v1"));
        // An absolute path is used because this test leaves the working folder unchanged.
        ElbeRix.Flow.Installer.Properties.Settings.Default["NugetServer"] = Path.Combine(dir, "packages");

        using var form = Program.CreateMainForm(logger);
        form.Show();
        var servers = form.Controls.Find("pnlServers", true).Single();
        // ServerName.Value may be null; ?. with == true counts that as no match.
        ServerControl Listed() => servers.Controls.OfType<ServerControl>().SingleOrDefault(c => c.ServerName.Value?.StartsWith(env) == true);
        // The list may fill after Show returns, so the message loop is pumped up to 200 times, 50
        // ms apart (about ten seconds), until the instance appears.
        for (var i = 0; i < 200 && Listed() == null; i++)
        {
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(50);
        }

        var server = Listed();
        var labels = server.Controls.Find("installedComponentPanel", true).Single().Controls.OfType<Label>().Select(l => l.Text).ToList();
        Assert.Contains("Server", labels);
    }

    [Fact]
    public async Task EditInstallationSettingsShowsAndSavesForceLoginInTheServersWebConfig()
    {
        await Install(Server("6.12.1", "v1"));
        var webConfig = Path.Combine(dir, "app", env, "Server", "web.config");
        // Sets forceLogin to true in the installed file, so the checked box below shows that the
        // form read it.
        File.WriteAllText(webConfig, File.ReadAllText(webConfig).Replace("forceLogin\" value=\"false", "forceLogin\" value=\"true"));
        var presenter = new EditInstallationSettingsFormPresenter();
        presenter.SetModel(new EditInstallationSettingsFormModel { Config = RegistryService.GetServers().Single(s => s.InstanceName == env) });

        using var form = presenter.Form;
        form.Show();
        var forceLogin = (CheckBox)form.Controls.Find("cbForceLogin", true).Single();
        Assert.True(forceLogin.Checked);
        forceLogin.Checked = false;
        // OnClick is protected on Control, so it is reached through reflection to raise the save
        // button's Click directly.
        typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(form.Controls.Find("btSaveButton", true).Single(), new object[] { EventArgs.Empty });

        Assert.Contains("forceLogin\" value=\"false\"", File.ReadAllText(webConfig));
    }

    [Fact]
    public async Task AComponentAddedToAnEnvironmentWithDotsInItsNameGoesIntoItsFolder()
    {
        // The environment name now has dots instead of the space, the case this test covers; later
        // lookups use the new name.
        env = env.Replace(' ', '.');
        await Install(Server("6.12.1", "v1"));
        var instance = RegistryService.GetServers().Single(s => s.InstanceName == env);
        using var iis = new DotNetServerManager();

        // Adds only the service package to the installed instance; it must land in
        // app/<environment>/Service under the dotted name.
        await new InstallService(iis, logger, new InstallToolsWrappers(logger)).InstallAdditionalComponents(iis.Site("Default Web Site"), "/" + AppName,
            new Dictionary<PackageType, IPackageWrapper> { [PackageType.Service] = Service() }, s => { }, instance);

        Assert.True(File.Exists(Path.Combine(dir, "app", env, "Service", "ElbeRix.Flow.Server.WinService.exe.Config")));
        Assert.Equal(ServiceState.Running, Scm.Get(env + " Service").State);
    }

    [Fact]
    public async Task ASecondInstanceOfTheSameNameIsRefused()
    {
        await Install(Server("6.12.1", "v1"));
        var instance = RegistryService.GetServers().Single(s => s.InstanceName == env);
        // Same name with a new Id: AddServer must refuse it with ArgumentException and leave the
        // one existing entry.
        instance.Id = Guid.NewGuid();

        Assert.Throws<ArgumentException>(() => RegistryService.AddServer(instance));

        Assert.Single(RegistryService.GetServers(), s => s.InstanceName == env);
    }
}
