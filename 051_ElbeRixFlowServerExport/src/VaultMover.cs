/*
 * Copies vault contents from source stores into target file stores, one vault at a time, logging
 * each vault's name before copying it. For each vault, the files at the store root are copied
 * first, and then each listed file name is copied from every directory where it exists. The
 * overload that takes vault-store targets only rewraps them and passes them to the file-store
 * overload. The target dictionary must contain every source key.
 */
using ElbeRix.Framework.DotNet.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.Export
{
    public static class VaultMover
    {
        public static async ValueTask MoveVaults(IReadOnlyDictionary<string, Tuple<IVaultStore, string[]>> source, IReadOnlyDictionary<string, Tuple<IVaultStore, string[]>> target, Action<string> logAction)
        {
            var zipStores = new Dictionary<string, Tuple<IFileStore, string[]>>();

            foreach (var item in target)
            {
                // Tuple is not covariant, so a new tuple typed for IFileStore is built for each
                // entry; the store object and the file array stay the same.
                zipStores.Add(item.Key, new Tuple<IFileStore, string[]>(item.Value.Item1, item.Value.Item2));
            }
            await MoveVaults(source, zipStores, logAction);
        }

        public static async ValueTask MoveVaults(IReadOnlyDictionary<string, Tuple<IVaultStore, string[]>> source, IReadOnlyDictionary<string, Tuple<IFileStore, string[]>> target, Action<string> logAction)
        {
            foreach (var vaultId in source.Keys)
            {
                logAction($"   Writing {vaultId}");

                // The target indexer throws KeyNotFoundException if the target has no entry for
                // this vault, which stops the copy of all remaining vaults.
                await RootFileMover(source[vaultId].Item1, target[vaultId].Item1);

                await FilesInDirMover(source[vaultId].Item1, target[vaultId].Item1, source[vaultId].Item2);
            }
        }

        /// <summary>
        /// Each listed file is looked up in every directory, so a missing file costs one existence
        /// check per directory.
        /// </summary>
        private static async ValueTask FilesInDirMover(IVaultStore source, IFileStore target, string[] files)
        {
            foreach (var dir in source.Directories)
            {
                foreach (var f in files)
                {
                    // A file absent in that directory is skipped without logging; the disk and
                    // blob stores throw on reading a missing file.
                    if (!source.FileExists(f, dir))
                    {
                        continue;
                    }

                    using (var readStream = source.ReadFile(f, dir))
                    {
                        await target.WriteFile(f, stream => WriteStream(stream, readStream), dir);
                    }
                }
            }
        }
        private static async ValueTask RootFileMover(IVaultStore source, IFileStore target)
        {
            foreach (var f in source.Files)
            {
                using (var readStream = source.ReadFile(f, ""))
                {
                    // A null stream is skipped; disposing null in a using block does not throw.
                    if (readStream == null)
                    {
                        continue;
                    }

                    await target.WriteFile(f, stream => WriteStream(stream, readStream), "");
                }
            }
        }

        /// <summary>
        /// Disposes the target's write stream once the copy finishes, so the store's writer does
        /// not need to close it. The read stream stays open until the caller's using block ends.
        /// </summary>
        private static async ValueTask WriteStream(Stream writeTo, Stream read)
        {
            using (writeTo)
            {
                await read.CopyToAsync(writeTo);
            }
        }
    }
}
