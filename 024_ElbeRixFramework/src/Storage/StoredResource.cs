/*
 * Wraps a value with a Guid and persists it at most once. CreateNew starts unstored with a fresh
 * Guid, CreateStored marks an existing one as saved, and StoreIfNeeded serializes store calls
 * through a one-slot semaphore.
 */
namespace ElbeRix.Framework.Storage;

public sealed class StoredResource<T>
{
    private readonly SemaphoreSlim _storeLock = new SemaphoreSlim(1, 1);
    private bool _isStored;

    private StoredResource(Guid identifier, T value, bool isStored)
    {
        Identifier = identifier;
        Value = value;
        _isStored = isStored;
    }

    public Guid Identifier { get; }
    public T Value { get; }

    public static StoredResource<T> CreateNew(T value) => new StoredResource<T>(Guid.NewGuid(), value, false);
    public static StoredResource<T> CreateStored(Guid identifier, T value) => new StoredResource<T>(identifier, value, true);

    public async ValueTask<Guid> StoreIfNeeded(Func<Guid, T, ValueTask> store)
    {
        ArgumentNullException.ThrowIfNull(store, nameof(store));

        await _storeLock.WaitAsync();
        try
        {
            if (_isStored is false)
            {
                await store(Identifier, Value);
                // Set only after store completes; if store throws, the flag stays false so a later
                // call retries.
                _isStored = true;
            }

            return Identifier;
        }
        finally
        {
            _storeLock.Release();
        }
    }
}
