using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ElbeRix.Framework
{
    /// <summary>
    /// Minimal LFU (Least Frequently Used) cache implementation
    /// Thread-safe for concurrent read/write operations
    /// </summary>
    public sealed class SimpleLfuCache<TKey, TValue> : IDisposable where TValue : class
    {
        private readonly int                    _maxCacheSize;                          // maximale Cache-Größe
        private readonly Dictionary<TKey, (TValue Value, LinkedListNode<TKey> Node)> _cache;    // LFU-Cache
        private readonly Dictionary<int, LinkedList<TKey>> _frequencyBuckets;  // Frequency buckets
        private readonly Dictionary<TKey, int>  _keyToFrequency;                        // Key to frequency mapping
        private readonly ReaderWriterLockSlim   _lock                               = new();
        /// <summary>
        /// Lowest use count that still has a bucket; eviction reads only this bucket, so it must
        /// stay accurate after every change.
        /// </summary>
        private int     _minFrequency;                      // minimale Häufigkeit im Cache
        private Boolean _disposed                           = false;                    // Dispose-on/-off

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="maxCacheSize">Maximum number of entries to keep in cache</param>
        public SimpleLfuCache( Int32 maxCacheSize)
        {
            // Zero or negative sizes are refused, so a full cache always holds at least one entry
            // to evict.
            if ( maxCacheSize <= 0)
                throw new ArgumentOutOfRangeException( nameof( maxCacheSize), "Cache size must be greater than zero");
            _maxCacheSize           = maxCacheSize;
            _cache                  = [];       // LFU-Cache
            _frequencyBuckets       = [];       // Frequency buckets
            _keyToFrequency         = [];       // Key to frequency mapping
            _minFrequency           = 0;        // minimale Häufigkeit im Cache
        }
        #endregion


        /// <summary>
        /// Attempts to get a value from the cache
        /// Thread-safe for concurrent reads
        /// </summary>
        public Boolean TryGet( TKey key, out TValue value)
        {
            ThrowIfDisposed();
            // Upgradeable read lets only one such caller in at a time, since a hit must upgrade to
            // a write lock to bump the count.
            _lock.EnterUpgradeableReadLock();
            try
            {
                if (_cache.TryGetValue( key, out (TValue Value, LinkedListNode<TKey> Node) cacheEntry))
                {
                    value = cacheEntry.Value;
                    _lock.EnterWriteLock();
                    try
                    {
                        // A read counts as a use, so each hit moves the key one bucket up and to
                        // its tail.
                        UpdateFrequency( key);
                    }
                    finally
                    {
                        _lock.ExitWriteLock();
                    }
                    return true;
                }
                // On a miss the out value is null, which the class constraint on TValue permits.
                value = null!;
                return false;
            }
            finally
            {
                _lock.ExitUpgradeableReadLock();
            }
        }


        /// <summary>
        /// Puts a value into the cache
        /// Thread-safe for exclusive writes
        /// </summary>
        public void Put( TKey key, TValue value)
        {
            ThrowIfDisposed();
            _lock.EnterWriteLock();
            try
            {
                if ( _cache.ContainsKey( key))
                {   // Update existing entry
                    (TValue Value, LinkedListNode<TKey> Node) info  = _cache[key];
                    // Keeps the existing node so its bucket position stays valid; replacing a
                    // value counts as a use.
                    _cache[key]     = (value, info.Node);
                    UpdateFrequency( key);
                    return;
                }
                // Evict least frequently used if cache is full
                if ( _cache.Count >= _maxCacheSize)
                    EvictLeastFrequentlyUsed();
                // Add new entry
                LinkedListNode<TKey>    node    = new LinkedListNode<TKey>( key);
                _cache[key]                     = (value, node);
                _keyToFrequency[key]            = 1;
                if (!_frequencyBuckets.TryGetValue( 1, out LinkedList<TKey>? _))
                    _frequencyBuckets[1]        = [];
                _frequencyBuckets[1].AddLast( node);
                // A new entry always starts at count one, which becomes the minimum even if higher
                // buckets remain.
                _minFrequency                   = 1;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }


        #region helpers (must be useed only, when cache locked)

        /// <summary>
        /// Evicts the least frequently used item from cache
        /// If there are ties, evicts the oldest among them
        /// </summary>
        private void EvictLeastFrequentlyUsed()
        {
            if (!_frequencyBuckets.TryGetValue( _minFrequency, out LinkedList<TKey>? minFrequencyBucket))
                return;
            if (minFrequencyBucket.Count <= 0)
                return;
            // Buckets append at the tail, so the head is the oldest among keys with the lowest
            // count.
            TKey keyToEvict     = minFrequencyBucket.First!.Value;
            minFrequencyBucket.RemoveFirst();
            _cache.Remove( keyToEvict);
            _keyToFrequency.Remove( keyToEvict);
            // Empty buckets are removed; the minimum is not advanced here because Put resets it to
            // one right after.
            if ( minFrequencyBucket.Count == 0)
                _frequencyBuckets.Remove( _minFrequency);
        }


        /// <summary>
        /// Updates the frequency of a cached item
        /// </summary>
        private void UpdateFrequency( TKey key)
        {
            Int32 currentFrequency  = _keyToFrequency[key];
            (TValue Value, LinkedListNode<TKey> Node) cacheEntry = _cache[key];
            // Removing by node rather than by key avoids a linear search of the bucket.
            _frequencyBuckets[currentFrequency].Remove( cacheEntry.Node);  // Remove from current frequency bucket
            Int32 newFrequency      = currentFrequency + 1;
            if (!_frequencyBuckets.TryGetValue( newFrequency, out LinkedList<TKey>? _))
                _frequencyBuckets[newFrequency]     = [];
            _frequencyBuckets[newFrequency].AddLast( cacheEntry.Node);
            _keyToFrequency[key]                    = newFrequency;
            // Writes back the same pair; value and node are unchanged.
            _cache[key]                             = (cacheEntry.Value, cacheEntry.Node);
            // When the old bucket empties and it held the minimum, the key's new count is the next
            // lowest, e.g. one to two.
            if ( _frequencyBuckets[currentFrequency].Count == 0)
            {
                _frequencyBuckets.Remove( currentFrequency);
                if ( _minFrequency == currentFrequency)
                    _minFrequency = newFrequency;
            }
        }
        #endregion

        #region IDispose

        /// <summary>
        /// Throws if the cache has been disposed
        /// </summary>
        private void ThrowIfDisposed()
        {
            if ( _disposed)
                throw new ObjectDisposedException( nameof( SimpleLfuCache<TKey, TValue>));
        }

        /// <summary>
        /// Releases the lock resources
        /// </summary>
        public void Dispose()
        {
            if ( _disposed)
                return;
            _disposed   = true;
            // Calls already holding the lock when disposal happens are not waited for.
            _lock.Dispose();
        }
        #endregion
    }
}
