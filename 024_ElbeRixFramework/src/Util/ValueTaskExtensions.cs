using System;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Util
{
    public static class ValueTaskExtensions
    {
        /// <summary>
        /// A value task that has already completed with the value.
        /// </summary>
        public static ValueTask<T> AsValueTask<T>(this T value) => new ValueTask<T>(value);

        /// <summary>
        /// binder runs with the task's result once the task has completed.
        /// </summary>
        public static async ValueTask<TResult> Bind<T, TResult>(this ValueTask<T> task, Func<T, ValueTask<TResult>> binder)
        {
            return await binder(await task);
        }
    }
}
