/*
 * Unpacks a NuGet package from a stream into a target folder. It skips folder entries and the
 * package metadata, resolves each remaining entry to a full path and refuses any that falls
 * outside the target. For each accepted entry it creates the parent folders and writes the file,
 * overwriting one that is already there.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Elberix.Flow.Studio.Launcher.Utilities
{
    /// <summary>
    /// Unpacks a package's files into a folder, leaving out its metadata (_rels, package, the
    /// manifest, [Content_Types].xml).
    /// </summary>
    internal static class NugetExtractor
    {
        public static void ExtractContents(string target, Stream stream, string packageId)
        {
            // The trailing separator keeps a sibling such as C:\app2 from passing the prefix check
            // when the target is C:\app.
            var root = Path.GetFullPath(target) + Path.DirectorySeparatorChar;
            // Disposing the archive also closes the caller's stream.
            using var archive = new ZipArchive(stream);
            foreach (var entry in archive.Entries.Where(e => e.Name.Length > 0 && !IsMetadata(e.FullName, packageId)))
            {
                // GetFullPath resolves "..", so an entry named ../x.dll lands outside root and is
                // rejected below.
                var path = Path.GetFullPath(Path.Combine(root, entry.FullName));
                if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException($"Package entry '{entry.FullName}' is outside of the target directory.");
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                entry.ExtractToFile(path, true);
            }
        }

        private static bool IsMetadata(string path, string packageId) =>
            path.StartsWith("_rels/", StringComparison.OrdinalIgnoreCase)
            || path.StartsWith("package/", StringComparison.OrdinalIgnoreCase)
            || path.Equals(packageId + ".nuspec", StringComparison.OrdinalIgnoreCase)
            || path.Equals("[Content_Types].xml", StringComparison.OrdinalIgnoreCase);
    }
}
