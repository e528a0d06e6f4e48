/*
 * Runs the factory through Task.Factory.StartNew the first time Value is read and caches that
 * task. GetAwaiter lets the instance be awaited directly, and every await shares that one run.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace ElbeRix.Framework
{
    public class LazyAsync<T> : Lazy<Task<T>>
    {
        public LazyAsync(Func<T> valueFactory) : base(() => Task.Factory.StartNew(valueFactory))
        {
        }

        public LazyAsync(Func<Task<T>> taskFactory) : base(() => Task.Factory.StartNew(taskFactory).Unwrap())
        {
        }

        public TaskAwaiter<T> GetAwaiter()
        {
            return Value.GetAwaiter();
        }
    }
}
