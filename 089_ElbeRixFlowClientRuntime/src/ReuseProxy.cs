using System;
using ElbeRix.Framework.Util;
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

        /// <summary>
        /// Keeps the value for the key, replacing what was kept before.
        /// </summary>
        public void Put(TKey key, TValue value)
        {
            lock (fetches) { fetches[key] = Task.FromResult(value); }
        }

        /// <summary>
        /// The value kept for the key once it is there; none while it is missing or still being fetched.
        /// </summary>
        public IMaybe<TValue> Get(TKey key)
        {
            lock (fetches)
            {
                return fetches.TryGetValue(key, out var task) && task.IsCompletedSuccessfully
                    ? task.Result.ToSome()
                    : Actually.No<TValue>();
            }
        }

        /// <summary>
        /// The value kept for the key, made with create and kept when there is none yet.
        /// </summary>
        public TValue Get(TKey key, Func<TKey, TValue> create)
        {
            lock (fetches)
            {
                if (!fetches.TryGetValue(key, out var task) || !task.IsCompletedSuccessfully)
                {
                    task = Task.FromResult(create(key));
                    fetches[key] = task;
                }

                return task.Result;
            }
        }

        /// <summary>
        /// The value kept for the key, or else the one the factory makes, kept when there is one;
        /// none when nothing is kept and the factory makes nothing.
        /// </summary>
        public IMaybe<TValue> TryGet(TKey key, Func<TKey, IMaybe<TValue>> create)
        {
            lock (fetches)
            {
                if (fetches.TryGetValue(key, out var task) && task.IsCompletedSuccessfully)
                    return task.Result.ToSome();
                var made = create(key);
                made.IfSome(value => fetches[key] = Task.FromResult(value));
                return made;
            }
        }

        /// <summary>
        /// Forgets the value kept for the key.
        /// </summary>
        public void Clear(TKey key)
        {
            lock (fetches) { fetches.Remove(key); }
        }

        /// <summary>
        /// Forgets every value kept.
        /// </summary>
        public void ForceClear()
        {
            lock (fetches) { fetches.Clear(); }
        }
    }
}
