using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// Fetches a value once per key and hands the same value to every later request for that key.
    /// A fetch that fails is forgotten, so the next request tries again.
    /// </summary>
    public class ReuseProxy<TKey, TValue>
    {
        private readonly Dictionary<TKey, Task<TValue>> fetches = new Dictionary<TKey, Task<TValue>>();

        public async Task<TValue> GetAsync(TKey key, Func<TKey, Task<TValue>> fetch)
        {
            Task<TValue> task;
            lock (fetches)
            {
                if (!fetches.TryGetValue(key, out task))
                {
                    task = fetch(key);
                    fetches[key] = task;
                }
            }

            try
            {
                return await task;
            }
            catch
            {
                lock (fetches) { fetches.Remove(key); }
                throw;
            }
        }
    }
}
