/*
 * File storage grouped into named catalogs: create, list and delete catalogs, and check, delete,
 * create or read a file by name within one catalog.
 */
using System.Collections.Generic;
using System.IO;

namespace ElbeRix.Flow.Client.Core.Services.Interfaces
{
    public interface IFileService
    {
        void CreateCatalog(string name);
        void DeleteCatalog(string name);
        IEnumerable<string> GetCatalogs();
        bool FileExists(string name, string catalog);
        void DeleteFile(string name, string catalog);
        Stream CreateFile(string name, string catalog);
        Stream ReadFile(string name, string catalog);
    }
}
