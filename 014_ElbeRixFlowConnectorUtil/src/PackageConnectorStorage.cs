/*
 * Serves one connector's files read-only from a package file opened through System.IO.Packaging,
 * where the files sit as parts under "/connectorName/". Each reading member opens the package,
 * does its work and disposes it, so no handle stays open between calls. Every writing member
 * throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;

namespace ElbeRix.Flow.Connector.Util
{
    public class PackageConnectorStorage : IFlowConnectorPrivateStorage
    {
        private string packageFilePath;
        private string connectorName;

        public PackageConnectorStorage(string packageFilePath, string connectorName)
        {
            this.packageFilePath = packageFilePath;
            this.connectorName = connectorName;
        }

        /// <summary>
        /// The part is copied into a MemoryStream because the package is disposed when the method
        /// returns. The position is rewound to 0 so the caller reads from the start. A missing part
        /// raises FileNotFoundException, checked up front instead of relying on GetPart.
        /// </summary>
        public Stream OpenRead(string fileName)
        {
            using (var package = OpenPackage())
            {
                var uri = GetUri(fileName);

                if(!package.GetParts().Any(p => p.Uri == uri))
                    throw new FileNotFoundException(string.Format("Could not find file {0}.", fileName));

                var result = new MemoryStream();

                using (var file = package.GetPart(uri).GetStream())
                {
                    file.CopyTo(result);
                }
            
                result.Position = 0;

                return result;
            }
        }

        public bool Exists(string fileName)
        {
            using (var package = OpenPackage())
            {
                return package.GetParts().Any(p => p.Uri == GetUri(fileName));
            }
        }

        /// <summary>
        /// ToList runs the query before the package is disposed. Only parts under "/connectorName/"
        /// count, and only the last path segment is kept: "/conn/sub/a.txt" yields "a.txt".
        /// </summary>
        public IEnumerable<string> FileNames
        {
            get
            {
                using (var package = OpenPackage())
                {
                    return package
                        .GetParts()
                        .Select(p => p.Uri.ToString())
                        .Where(u => u.StartsWith(string.Format("/{0}/", connectorName)))
                        .Select(u => u.Split('/').Last())
                        .ToList();
                }
            }
        }

        /// <summary>
        /// For connector "conn" and file "cfg.xml" this gives the relative URI "/conn/cfg.xml",
        /// which is compared against the part URIs.
        /// </summary>
        private Uri GetUri(string fileName)
        {
            return new Uri("/" + connectorName + "/" + fileName, UriKind.Relative);
        }

        // A package is read only: the connector's files are written when the package is made.
        public IEnumerable<FileInfo> Files => throw ReadOnly();
        public Stream OpenWrite(string fileName) => throw ReadOnly();
        public void Delete(string fileName) => throw ReadOnly();
        public void TryDelete(string fileName) => throw ReadOnly();
        public void DeleteAllFiles() => throw ReadOnly();
        public string GetAbsolutPath(string filename) => throw ReadOnly();
        public void WriteAllText(string filename, string text, bool allowFullAccess = false) => throw ReadOnly();
        public void WhileInPath(string path, Action a) => throw ReadOnly();

        private static NotSupportedException ReadOnly() => new NotSupportedException("A connector package is read only.");

        /// <summary>
        /// Opened for reading with FileShare.Read, so other readers can hold the file at the same
        /// time.
        /// </summary>
        private Package OpenPackage()
        {
            return Package.Open(packageFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
    }
}
