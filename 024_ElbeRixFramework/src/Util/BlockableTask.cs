using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Util
{
    /// <summary>
    /// Task.Run for code that blocks on the task's result: the work runs on the thread pool, away from
    /// the caller's synchronization context. A browser's single-threaded runtime can't block on a pool
    /// thread's work, so there the work runs on the calling thread and has to finish without yielding.
    /// </summary>
    public static class BlockableTask
    {
        private static readonly bool InBrowser = RuntimeInformation.IsOSPlatform(OSPlatform.Create("BROWSER"));

        public static Task<T> Run<T>(Func<Task<T>> function) => InBrowser ? function() : Task.Run(function);

        public static Task Run(Func<Task> function) => InBrowser ? function() : Task.Run(function);

        public static Task<T> Run<T>(Func<T> function) => InBrowser ? Task.FromResult(function()) : Task.Run(function);
    }
}
