using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Engine.Containers;

namespace ElbeRix.Flow.Installer.Helpers
{
    public static class ActionHelper
    {
        /// <summary> Repeats the action every half second until done holds; gives up after a minute. </summary>
        public static async Task WaitUntilDone(Action action, Func<bool> done, string description)
        {
            for (var i = 0; i < 120; i++)
            {
                action();
                if (done()) return;
                await Task.Delay(500);
            }
            throw new TimeoutException(description + " did not finish");
        }
    }

    public static class ContextMenuHelper
    {
        public static ToolStripMenuItem CreateMenuItem(string text, EventHandler onClick) => new ToolStripMenuItem(text, null, onClick);
    }

    public static class InstanceConfigExtensions
    {
        /// <summary> The instance's IIS application prefix: "/My.Env.Server" gives "My.Env". </summary>
        public static string GetInstanceRoot(this InstanceConfig config)
        {
            var path = config.ApplicationPath.Trim('/');
            return path.Substring(0, path.LastIndexOf('.'));
        }

        /// <summary> A component's IIS application path: "/&lt;instance root&gt;.&lt;folder&gt;". </summary>
        public static string GetApplicationPath(this InstanceConfig config, string folderName) => "/" + config.GetInstanceRoot() + "." + folderName;
    }

    public static class VersionHelpers
    {
        /// <summary> Compares major, minor and build only (-1, 0 or 1). </summary>
        public static int CompareToBuild(Version a, Version b) =>
            new Version(a.Major, a.Minor, Math.Max(a.Build, 0)).CompareTo(new Version(b.Major, b.Minor, Math.Max(b.Build, 0)));

        /// <summary> Compares major and minor only (-1, 0 or 1); any version is above none. </summary>
        public static int CompareMajorAndMinorOnly(this Version a, Version b) => b == null ? 1 : new Version(a.Major, a.Minor).CompareTo(new Version(b.Major, b.Minor));
    }

    /// <summary> Writes a NuGet package's content files (not its manifest and packaging parts) into a folder. </summary>
    public static class NugetExtractor
    {
        public static void ExtractContents(string target, Stream stream, string packageId)
        {
            using (var archive = new ZipArchive(stream))
            {
                var root = Path.GetFullPath(target) + Path.DirectorySeparatorChar;
                foreach (var entry in archive.Entries.Where(e => e.Name.Length > 0 && IsContent(e.FullName)))
                {
                    var path = Path.GetFullPath(Path.Combine(target, entry.FullName));
                    if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                        throw new IOException($"Package entry '{entry.FullName}' is outside of the target directory.");
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    entry.ExtractToFile(path, true);
                }
            }
        }

        private static bool IsContent(string name) =>
            !name.EndsWith(".nuspec", StringComparison.OrdinalIgnoreCase) && name != "[Content_Types].xml"
            && !name.StartsWith("_rels/") && !name.StartsWith("package/") && !name.EndsWith(".signature.p7s");
    }
}

namespace ElbeRix.Flow.Installer.Helpers
{
    /// <summary> Checks a list of IP addresses separated by commas, semicolons or spaces. </summary>
    public class IPValiator
    {
        private static readonly IPValiator instance = new IPValiator();

        public static IPValiator GetInstance() => instance;

        public bool Validate(string ips) =>
            ips.Split(new[] { ',', ';', ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .All(ip => System.Net.IPAddress.TryParse(ip.Trim(), out _));
    }
}

namespace ElbeRix.Flow.Installer
{
    public static class ObjectExtensions
    {
        /// <summary> Passes the value to func and returns its result (used with ?. on values that may be null). </summary>
        public static TResult Let<T, TResult>(this T value, Func<T, TResult> func) => func(value);
    }
}
