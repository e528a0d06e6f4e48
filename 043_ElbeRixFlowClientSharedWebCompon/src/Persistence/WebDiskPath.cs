/*
 * Provides a disk path whose value is just the identity string. The first awaited GetPath loads
 * that identity's data in the storage service, and Dispose unloads it. The _loaded flag makes
 * later GetPath calls return at once and Dispose do nothing unless data was loaded. After Dispose,
 * the next GetPath loads again.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client.SharedWebComponents.Persistence
{
    public class WebDiskPath : IDiskPath
    {
        private readonly IStorageService _storageService;
        private readonly string _identity;

        private bool _loaded;

        public WebDiskPath(IStorageService storageService, string identity)
        {
            _storageService = storageService;
            _identity = identity;
        }

        public async ValueTask<string> GetPath()
        {
            if (_loaded)
                return _identity;

            await _storageService.EnsureDataLoaded(_identity);
            _loaded = true;

            return _identity;
        }

        public void Dispose()
        {
            if (_loaded)
            {
                _storageService.UnloadData(_identity);
                _loaded = false;
            }
        }
    }
}
