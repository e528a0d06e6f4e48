/*
 * Keeps data entries backed by IndexedDB through a JavaScript module, and counts how many users
 * have loaded each entry. Setup must run first and names the database; until then the async
 * operations do nothing. EnsureDataLoaded raises an entry's count before loading it, and each
 * UnloadData lowers it. Only when the count reaches zero is the file named by the identity
 * deleted.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

using System.Collections.Concurrent;
using Framework.Util;
using System.IO;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using Misc;

public class WebIndexDbStorageService : IStorageService
{
    private IJSRuntime _js;
    private IMaybe<IJSObjectReference> _module;
    /// <summary>
    /// Maps each identity to the number of EnsureDataLoaded calls not yet matched by UnloadData.
    /// </summary>
    private readonly ConcurrentDictionary<string, int> _concurrency;

    public WebIndexDbStorageService(IJSRuntime js)
    {
        _js = js;
        _module = Actually.No<IJSObjectReference>();
        _concurrency = new();
    }
    public async Task Setup(string name)
    {
        _module = await _js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/WebDataStorage.js");

        if (_module.TryGetValue(out var objectReference))
        {
            await objectReference.InvokeVoidAsync("setupDataIndexedDb", name);
            _module = objectReference.ToMaybe();
        }
    }

    public async Task SyncData(string identity)
    {
        if (_module.TryGetValue(out var objectReference))
        {
            await objectReference.InvokeVoidAsync("syncDataToIndexedDb", identity);
        } 
    }

    public async Task RemoveData(string identity)
    {
        if (_module.TryGetValue(out var objectReference))
        {
            await objectReference.InvokeVoidAsync("removeDataFromIndexedDb", identity);
        } 
    }

    public async Task EnsureDataLoaded(string identity)
    {
        if (_module.TryGetValue(out var objectReference))
        {
            // Counting happens only when the module is loaded, so an unload without a matching
            // load finds no entry and returns.
            _concurrency.AddOrUpdate(identity, 1, (string _, int numb) =>
            {
                return numb + 1;
            });
            await objectReference.InvokeVoidAsync("ensureDataLoadedFromIndexedDb", identity);
        } 
    }

    public void UnloadData(string identity)
    {
        try
        {
            if (!_concurrency.TryGetValue(identity, out var actualValue)) return;
            
            // prevents the unload-function removing the file while another operation is reading it (out-of-sync-unload)
            if (!_concurrency.TryUpdate(identity, actualValue - 1, actualValue))
            {
                // Another thread changed the count between the read and the update, so the
                // decrement is retried with the fresh value.
                UnloadData(identity);
                return;
            }
            // removes from memory and file in synchronized dictionary operation
            if (actualValue - 1 == 0)
            {
                // Removes the entry only if its count is still zero. If a load raised the count in
                // the meantime, the removal fails and the file is kept.
                if (!_concurrency.TryRemove(new KeyValuePair<string, int>(identity, actualValue - 1))) return;
                File.Delete(identity);
            }
        }
        catch (Exception)
        {
            
        }
    }

    public async Task RenameEntry(string oldIdentity, string newIdentity)
    {
        if (_module.TryGetValue(out var objectReference))
        {
            await objectReference.InvokeVoidAsync("renameStoredDataInIndexDb", oldIdentity, newIdentity);
        }
    }
}
