/*
 * Extends the vault store contract with renaming, deletion of root or sub-paths, and path lookup.
 */
namespace ElbeRix.Framework.DotNet.Storage
{
    public enum FileOrBlobEngine
    {
        FileBased,
        BlobBased
    }

    public interface ISectorStore : IVaultStore
    {
        void RenameFile(string filename, string newName);
        void DeleteRoot();
        void DeleteSubPath(string id);
        string Path(string id);
        /// <summary>
        /// Builds another ISectorStore from the given path.
        /// </summary>
        ISectorStore SectorStoreFactory(string path);
    }
}
