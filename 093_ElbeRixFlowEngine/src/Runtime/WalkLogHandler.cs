/*
 * Times a walk for an optional IWalkLogger: Create starts a stopwatch when a logger exists, and
 * Log stops it and reports the elapsed milliseconds.
 */
using System;
using System.Diagnostics;

namespace ElbeRix.Flow.Engine.Runtime
{
    internal class WalkLogHandler
    {
        private static readonly WalkLogHandler NullHandler = new WalkLogHandler(null, null);

        private readonly Stopwatch _watch;
        private readonly IWalkLogger _logger;

        private WalkLogHandler(Stopwatch watch, IWalkLogger logger)
        {
            _watch = watch;
            _logger = logger;
        }

        public void Log(Func<string> infoGeneration)
        {
            _watch?.Stop();
            // With no logger, the ?. operator skips the whole call, so the message delegate never
            // runs and the null stopwatch is never read.
            _logger?.LogInfo(new WalkLogContext(DateTimeOffset.Now, _watch.ElapsedMilliseconds, infoGeneration.Invoke()));
        }

        public static WalkLogHandler Create(IWalkLogger logger)
        {
            return logger != null ? new WalkLogHandler(Stopwatch.StartNew(), logger) : NullHandler;
        }
    }
}
