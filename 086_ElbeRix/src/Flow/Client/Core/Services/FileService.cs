/*
 * Keeps files in named subfolders, called catalogs, under one fixed root folder in the MvvmCross
 * file store. The constructor resolves the store and ensures the root exists. Every path is built
 * as root, then catalog, then file name. Existence checks and deletes go through IMvxFileStore,
 * while catalog listing and file streams use System.IO on the store's native paths.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.File;
using ElbeRix.Flow.Client.Core.Services.Interfaces;

#endregion

namespace ElbeRix.Flow.Client.Core.Services
{
    internal class FileService : IFileService
    {
        private static readonly string CATALOG_NAME = "ElbeRixFlow_Files";
        private IMvxFileStore fileStore;

        public FileService()
        {
            fileStore = Mvx.Resolve<IMvxFileStore>();
            fileStore.EnsureFolderExists(CATALOG_NAME);
        }


        public void CreateCatalog(string name)
        {
            fileStore.EnsureFolderExists(GetCatalogPath(name));
        }

        public void DeleteCatalog(string name)
        {
            // The existence check makes deleting a missing catalog a no-op, and passing true
            // removes its contents recursively.
            if (fileStore.FolderExists(GetCatalogPath(name)))
            {
                fileStore.DeleteFolder(GetCatalogPath(name), true);
            }
        }

        public IEnumerable<string> GetCatalogs()
        {
            // Returns bare folder names, such as "docs", rather than full native paths.
            return Directory.GetDirectories(fileStore.NativePath(CATALOG_NAME))
                .Select(p => Path.GetFileName(p));
        }

        public bool FileExists(string name, string catalog)
        {
            // Compares bare file names with default ordinal equality, so "a.txt" does not match
            // "A.txt".
            return fileStore.GetFilesIn(GetCatalogPath(catalog)).Select(p => Path.GetFileName(p)).Contains(name);
        }

        public void DeleteFile(string name, string catalog)
        {
            fileStore.DeleteFile(GetFilePath(name, catalog));
        }

        public Stream CreateFile(string name, string catalog)
        {
            // File.Create overwrites any existing file, and the catalog folder must already exist.
            // The caller owns and must dispose the returned stream.
            return File.Create(fileStore.NativePath(GetFilePath(name, catalog)));
        }

        public Stream ReadFile(string name, string catalog)
        {
            return File.OpenRead(fileStore.NativePath(GetFilePath(name, catalog)));
        }

        private string GetCatalogPath(string catalog)
        {
            return fileStore.PathCombine(CATALOG_NAME, catalog);
        }

        private string GetFilePath(string name, string catalog)
        {
            // For example, name "a.txt" in catalog "docs" combines to ElbeRixFlow_Files, then
            // docs, then a.txt.
            return fileStore.PathCombine(GetCatalogPath(catalog), name);
        }
    }
}
