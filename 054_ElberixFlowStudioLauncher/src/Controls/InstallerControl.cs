/*
 * Builds the launcher's install tab. The constructor loads the installed studios through the
 * version manager, then asks the feed named by the NugetAddress app setting for every version of
 * the studio package. It merges the newest build of each 6.x minor release into
 * versionManager.Versions, keyed by minor number. RefreshVersions turns that shared dictionary
 * into list rows. The constructor blocks on the feed, so it either ends with HasNugetConnection
 * true or throws.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Elberix.Flow.Studio.Launcher.Installer;
using NuGet.Common;
using NuGet.Configuration;
using NuGet.Protocol.Core.Types;

namespace Elberix.Flow.Studio.Launcher.Controls
{
    /// <summary>
    /// The Install tab: finds the newest studio of each 6.x release in the NuGet feed (NugetAddress)
    /// for the version manager and lists the releases, installed and available.
    /// </summary>
    public class InstallerControl : UserControl
    {
        private const string StudioPackageId = "ElbeRix.Flow.Designer";
        private readonly VersionManager versionManager;
        private readonly ListView list = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };

        public bool HasNugetConnection { get; private set; }

        /// <summary>
        /// Asks the feed at once; an unreachable feed is thrown as a WebException.
        /// </summary>
        public InstallerControl(VersionManager versionManager)
        {
            this.versionManager = versionManager;
            Size = new Size(570, 476);
            BackColor = SystemColors.Window;
            Visible = false;
            list.Columns.Add("Studio", 150);
            list.Columns.Add("Installed", 200);
            list.Columns.Add("Newest", 200);
            Controls.Add(list);
            // Runs before the merge below, so that installed entries are already in Versions and
            // keep their installed value.
            versionManager.ReadInstalled();
            try
            {
                var repository = new SourceRepository(Utilities.NugetSource.FromAddress(ConfigurationManager.AppSettings["NugetAddress"]), Repository.Provider.GetCoreV3());
                using var cache = new SourceCacheContext { NoCache = true };
                var resource = repository.GetResourceAsync<FindPackageByIdResource>().Result;
                var versions = resource.GetAllVersionsAsync(StudioPackageId, cache, NullLogger.Instance, CancellationToken.None).Result;
                // Example: feed versions 5.9.0, 6.2.0, 6.2.3 and 6.3.1 give minor 2 with newest
                // 6.2.3 and minor 3 with newest 6.3.1; 5.9.0 is dropped.
                foreach (var release in versions.Where(v => v.Major == 6).GroupBy(v => v.Minor))
                {
                    var newest = release.Max();
                    // For a release that is not installed the lookup fails and known stays
                    // default, so its installed slot stays empty and shows as "-".
                    versionManager.Versions.TryGetValue(release.Key, out var known);
                    versionManager.Versions[release.Key] = (newest, known.Item2, newest.Version);
                }
            }
            catch (AggregateException ex)
            {
                // The blocking .Result calls wrap any failure in an AggregateException; the
                // message of its first inner exception is passed on.
                throw new WebException(ex.InnerException.Message, ex.InnerException);
            }
            HasNugetConnection = true;
        }

        public void RefreshVersions()
        {
            list.Items.Clear();
            // Highest minor first, each shown as "6.{minor}", so key 3 gives "6.3".
            foreach (var version in versionManager.Versions.OrderByDescending(v => v.Key))
            {
                list.Items.Add(new ListViewItem(new[] { $"6.{version.Key}", version.Value.Item2?.ToString() ?? "-", version.Value.Item3?.ToString() ?? "-" }));
            }
        }
    }
}
