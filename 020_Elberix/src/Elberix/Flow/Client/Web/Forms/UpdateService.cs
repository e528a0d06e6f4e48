/*
 * Checks a NuGet v3 feed for a newer release of this application's package and, on request,
 * downloads it, extracts it and hands over to its installer. The constructor's flag picks the
 * development or the production feed. Both state flags change through private setters that raise
 * UpdateServiceStateChanged each time they run. All errors are swallowed, so a failure shows only
 * as the flags being reset.
 */
using NuGet.Common;
using NuGet.Configuration;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;
using ElbeRix.Framework.Util;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Flow.Client.Web.Forms
{
	public class UpdateService
	{
		private const string PackageId = "Elberix.Web.Forms";
		private const string DevNugetFeed = "https://dev.feed.example/dev.nuget/v3/index.json";
		private const string ProdNugetFeed = "https://packages.example/production/nuget/v3/index.json";
		private readonly bool _isDev;

		public EventHandler? UpdateServiceStateChanged;

		public bool IsUpdating
		{
			get;
			private set;
		}

		public bool UpdateIsAvailable
		{
			get;
			private set;
		}

		public UpdateService(bool isDev)
		{
			_isDev = isDev;
		}

		public async Task CheckForNewVersion()
		{
			try
			{
				var packageSource = new PackageSource(_isDev ? DevNugetFeed : ProdNugetFeed);
				var sourceRepository = new SourceRepository(packageSource, Repository.Provider.GetCoreV3());
				var metadataResource = await sourceRepository.GetResourceAsync<MetadataResource>();
				using var cacheContext = new SourceCacheContext
				{
					NoCache = true
				};
				// The two false arguments exclude prerelease and unlisted versions, and NoCache
				// forces a fresh query on every check.
				var latest = await metadataResource.GetLatestVersion(PackageId, false, false, cacheContext, NullLogger.Instance, CancellationToken.None);
				// Only a strictly newer version marks an update; for example 2.1.0 against a
				// running 2.1.0 returns with the flag left as it was.
				if (latest == null || latest.Version <= typeof(StartProgram).GetAssemblyVersion().ToVersion())
				{
					return;
				}
			}
			catch (Exception)
			{
				// ignored
				return;
			}

			SetUpdateIsAvailable(true);
		}

		public async Task Update()
		{
			// Clears the availability flag first, so even a failed update leaves UpdateIsAvailable
			// false until the next check.
			SetUpdateIsAvailable(false);
			SetIsUpdating(true);

			try
			{
				var packageSource = new PackageSource(_isDev ? DevNugetFeed : ProdNugetFeed);
				var sourceRepository = new SourceRepository(packageSource, Repository.Provider.GetCoreV3());
				var metadataResource = await sourceRepository.GetResourceAsync<MetadataResource>();
				using var cacheContext = new SourceCacheContext
				{
					NoCache = true
				};
				var latest = await metadataResource.GetLatestVersion(PackageId, false, false, cacheContext, NullLogger.Instance, CancellationToken.None);
				if (latest == null)
				{
					return;
				}

				string? installerFile = null;
				var success = false;
				try
				{
					// A fresh GUID-named folder under the temp path; the Exists check clears
					// anything already there so extraction starts from an empty directory.
					var tempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToShortGuid());
					if (Directory.Exists(tempDir))
					{
						Directory.Delete(tempDir, true);
					}

					using var cache = new SourceCacheContext
					{
						NoCache = true
					};
					var httpPackageResource = await sourceRepository.GetResourceAsync<FindPackageByIdResource>(CancellationToken.None);

					await using var packageStream = new MemoryStream();
					await httpPackageResource.CopyNupkgToStreamAsync(
						PackageId,
						latest,
						packageStream,
						cache,
						NullLogger.Instance,
						CancellationToken.None);

					if (packageStream.Length == 0)
					{
						return;
					}

					// The copy leaves the stream positioned at its end, so it is rewound before
					// extraction reads it.
					packageStream.Position = 0;
					NugetExtractor.ExtractContents(tempDir, packageStream, PackageId);

					// Takes the first top-level file ending in .exe. If none is found,
					// installerFile stays null and the update ends without running anything.
					installerFile = Directory.EnumerateFiles(tempDir).FirstOrDefault(f => f.EndsWith(".exe"));
					success = true;
				}
				catch (Exception)
				{
					// ignored
				}

				if (!success || string.IsNullOrEmpty(installerFile))
				{
					return;
				}

				Process.Start(installerFile, "/silent");
				// Ends the process right after starting the installer, so on success the caller
				// never sees Update return.
				Environment.Exit(0);
			}
			catch (Exception)
			{
				// ignored
			}
			finally
			{
				SetIsUpdating(false);
			}
		}

		private void SetIsUpdating(bool value)
		{
			IsUpdating = value;
			UpdateServiceStateChanged?.Invoke(this, EventArgs.Empty);
		}

		private void SetUpdateIsAvailable(bool value)
		{
			UpdateIsAvailable = value;
			UpdateServiceStateChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
