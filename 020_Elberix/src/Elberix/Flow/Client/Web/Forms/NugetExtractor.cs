using System.IO;
using System.IO.Compression;

namespace Elberix.Flow.Client.Web.Forms;

public static class NugetExtractor
{
  private const string ManifestExtension = ".nuspec";
  private const string ContentTypesFile = "[Content_Types].xml";
  /// <summary>
  /// Matched as prefixes of the entry's folder, so a folder like "packages" is excluded as well.
  /// </summary>
  private static readonly string[] ExcludePaths = ["_rels", "package"];

  public static void ExtractContents(string target, Stream fileStream, string packageId)
  {
    using var archive = new ZipArchive(fileStream);
    // Extract files from Zip Archive source
    var packageFiles = archive.Entries.Select(e => e.FullName).Where(p => IsPackageFile(p, packageId));
    foreach (var sourcePath in packageFiles)
    {
      var targetPath = Path.Combine(target, sourcePath);
      // Checked before anything is written, so one entry outside the root stops the extraction
      // with an IOException.
      EnsureWithinRoot(target, targetPath);

      // Enumeration is by name, so with duplicate names GetEntry returns the first match each
      // time.
      using var partStream = archive.GetEntry(sourcePath).Open();
      AddFile(target, targetPath, targetStream => partStream.CopyTo(targetStream));
    }
  }

  private static void AddFile(string root, string target, Action<Stream> writeToStream)
  {
    // Ensure the target path's directory exists
    EnsureDirectory(root, Path.GetDirectoryName(target));

    using var fileStream = File.Create(GetFullPath(root, target));
    // Invoke the value's callback to write directly to the file stream
    writeToStream.Invoke(fileStream);
  }

  private static void EnsureDirectory(string root, string path)
  {
    // Ensure we have an absolute path
    path = GetFullPath(root, path);
    Directory.CreateDirectory(path);
  }

  private static void EnsureWithinRoot(string root, string path)
  {
    // Adds a trailing separator so that a root like "C:\a" does not accept "C:\ab\x".
    var rootPath = Path.GetFullPath(string.IsNullOrEmpty(root) ? "." : root);
    if (!Path.EndsInDirectorySeparator(rootPath)) rootPath += Path.DirectorySeparatorChar;

    var fullPath = Path.GetFullPath(GetFullPath(root, path));
    if (!fullPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
      throw new IOException($"Package entry '{path}' is outside of the target directory.");
  }

  private static string GetFullPath(string root, string path)
  {
    if (!string.IsNullOrEmpty(path)) return Path.Combine(root, path);

    return root;
  }

  private static bool IsPackageFile(string path, string packageId)
  {
    // Exclude package metadata directories
    var directory = Path.GetDirectoryName(path);
    // Root-level entries have an empty folder, which StartsWith never matches, so they are never
    // excluded by this check.
    return !ExcludePaths.Any(p => directory.StartsWith(p, StringComparison.OrdinalIgnoreCase))
           // Exclude package manifest
           && !IsPackageManifest(path, packageId)
           // Exclude content types file
           && !IsContentPackageFile(path);
  }

  private static bool IsPackageManifest(string path, string packageId)
  {
    var fileName = Path.GetFileName(path);

    // With no package ID, every .nuspec file name counts as a manifest.
    if (packageId is null) return fileName is not null && fileName.EndsWith(ManifestExtension, StringComparison.OrdinalIgnoreCase);

    // Default to package ID based path
    var packageManifestPath = packageId + ManifestExtension;
    return fileName is not null && string.Equals(fileName, packageManifestPath, StringComparison.OrdinalIgnoreCase);
  }

  private static bool IsContentPackageFile(string path)
  {
    return string.Equals(path, ContentTypesFile, StringComparison.OrdinalIgnoreCase);
  }
}
