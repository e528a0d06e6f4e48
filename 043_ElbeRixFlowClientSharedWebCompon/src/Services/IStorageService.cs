/*
 * Manages stored data per identity string by loading, syncing, removing, renaming and unloading
 * it; only unloading is synchronous and returns no task.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services
{
    public interface IStorageService
    {
        Task SyncData(String identity);

        Task RemoveData(String identity);

        Task EnsureDataLoaded(String identity);

        void UnloadData(String identity);

        Task RenameEntry(String oldIdentity, String newIdentity);
    }
}
