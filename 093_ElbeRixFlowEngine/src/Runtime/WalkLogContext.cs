/*
 * Immutable log entry that carries a wall-clock timestamp, elapsed milliseconds and message text;
 * only the engine assembly can create one.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class WalkLogContext
    {
        internal WalkLogContext(DateTimeOffset dateTime, long time, string info)
        {
            DateTime = dateTime;
            Time = time;
            Info = info;
        }

        public string Info { get; }

        public DateTimeOffset DateTime { get; }

        public long Time { get; }
    }
}
