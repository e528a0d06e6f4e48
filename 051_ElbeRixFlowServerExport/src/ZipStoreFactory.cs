/*
 * Wraps every vault entry in a store backed by one shared zip archive, so exported or restored
 * files land under a per-vault folder inside the zip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using ElbeRix.Framework.DotNet.Storage;

namespace ElbeRix.Flow.Server.Export
{
    public static class ZipStoreFactory
    {
        /// <summary>
        /// Creates zip stores for all vaults, each rooted at the vault's folder inside the zip
        /// </summary>
        public static Dictionary<string, Tuple<IVaultStore, string[]>> ZipStores(ZipArchive zip, Dictionary<string, Tuple<IVaultStore, string[]>> stores, bool IsBackupFromSeverPre613 = false)
        {
            var res = new Dictionary<string, Tuple<IVaultStore, string[]>>();

            foreach (var item in stores)
            {
                // For key "a" the root is "files/a", or "files/a/files" with the flag set, using
                // the platform separator. Only the store is replaced; the file-name array is the
                // same reference.
                res.Add(item.Key, new Tuple<IVaultStore, string[]>(new ZipStore(zip, IsBackupFromSeverPre613 ? Path.Combine("files", item.Key, "files") : Path.Combine("files", item.Key)), item.Value.Item2));
            }

            return res;
        }
    }
}
