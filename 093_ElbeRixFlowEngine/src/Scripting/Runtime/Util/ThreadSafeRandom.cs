/*
 * Gives each thread its own Random, seeded lazily from one shared Random whose calls are
 * serialized by a lock, so both methods lock only on a thread's first call.
 */
using System;

namespace ElbeRix.Flow.Engine.Scripting.Runtime.Util
{
    /// <summary>
    /// Used to enhance System.Random to be thread safe using locks.
    /// </summary>
    public class ThreadSafeRandom
    {
        private static readonly Random _global = new Random();
        /// <summary>
        /// ThreadStatic gives every thread a separate field that starts null there.
        /// </summary>
        [ThreadStatic]
        private static Random _local;

        public double NextDouble()
        {
            if (_local == null)
            {
                lock (_global)
                {
                    if (_local == null)
                    {
                        int seed = _global.Next();
                        _local = new Random(seed);
                    }
                }
            }

            return _local.NextDouble();
        }

        public int NextInt(int min, int max)
        {
            if (_local == null)
            {
                lock (_global)
                {
                    if (_local == null)
                    {
                        int seed = _global.Next();
                        _local = new Random(seed);
                    }
                }
            }

            // max is exclusive, so NextInt(1, 6) yields 1 through 5.
            return _local.Next(min, max);
        }
    }
}
