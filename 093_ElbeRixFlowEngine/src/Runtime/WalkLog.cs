/*
 * Wraps synchronous and asynchronous work so that its duration and a caller-supplied message are
 * reported to a walk logger. Each wrapper starts a stopwatch only when a logger is given, then
 * runs the work. In a finally block it stops the watch and logs a WalkLogContext with the current
 * time, elapsed milliseconds and the generated message. With a null logger the work runs alone and
 * the message delegate is never called.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;


namespace ElbeRix.Flow.Engine.Runtime
{
    public static class WalkLog
    {
        /// <summary>
        /// The message delegate is invoked after the work finishes, so it can describe the outcome.
        /// Logging also happens when the work throws, and the exception then continues to the
        /// caller.
        /// </summary>
        public static async Task<T> RunWithLogContextAsync<T>(
            Func<Task<T>> func,
            IWalkLogger logger,
            Func<string> infoGeneration)
        {
            Stopwatch watch;

            if (logger != null)
            {
                watch = Stopwatch.StartNew();
            }
            else
            {
                watch = null;
            }

            try
            {
                return await func();
            }
            finally
            {
                if (logger != null)
                {
                    watch.Stop();
                    logger.LogInfo(new WalkLogContext(DateTimeOffset.Now, watch.ElapsedMilliseconds, infoGeneration.Invoke()));
                }
            }
        }


        public static async Task RunWithLogContextAsync(
            Func<Task> func,
            IWalkLogger logger,
            Func<string> infoGeneration)
        {
            Stopwatch watch;

            if (logger != null)
            {
                watch = Stopwatch.StartNew();
            }
            else
            {
                watch = null;
            }
            try
            {
                await func();
            }
            finally
            {
                if (logger != null)
                {
                    watch.Stop();
                    logger.LogInfo(new WalkLogContext(DateTimeOffset.Now, watch.ElapsedMilliseconds, infoGeneration.Invoke()));
                }
            }
        }


        /// <summary>
        /// Logs a single entry with an elapsed time of zero, for events that have no work to time.
        /// </summary>
        public static void LogWithoutAction(
            IWalkLogger logger,
            Func<string> infoGeneration)
        {
            if (logger != null)
            {
                logger.LogInfo(new WalkLogContext(DateTimeOffset.Now, 0, infoGeneration.Invoke()));
            }
        }


        public static T RunWithLogContextSync<T>(
            Func<T> func,
            IWalkLogger logger,
            Func<string> infoGeneration)
        {
            // Same pattern as the other wrappers, written as a conditional expression; the watch
            // is null exactly when the later null check on logger skips it.
            Stopwatch watch = logger != null
                ? Stopwatch.StartNew() : null;

            try
            {
                return func();
            }
            finally
            {
                if (logger != null)
                {
                    watch.Stop();
                    logger.LogInfo(new WalkLogContext(DateTimeOffset.Now, watch.ElapsedMilliseconds, infoGeneration.Invoke()));
                }
            }
        }


        public static void RunWithLogContextSync(
            Action func,
            IWalkLogger logger,
            Func<string> infoGeneration)
        {
            Stopwatch watch;

            if (logger != null)
            {
                watch = Stopwatch.StartNew();
            }
            else
            {
                watch = null;
            }

            try
            {
                func();
            }
            finally
            {
                if (logger != null)
                {
                    watch.Stop();
                    logger.LogInfo(new WalkLogContext(DateTimeOffset.Now, watch.ElapsedMilliseconds, infoGeneration.Invoke()));
                }
            }
        }
    }
}
