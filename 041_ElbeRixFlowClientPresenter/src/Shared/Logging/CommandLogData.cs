/*
 * Records one command call: its method, its target and when it happened.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.Logging
{
    public readonly struct CommandLogData
    {
        public CommandLogData(string method, string target)
        {
            Method = method;
            Target = target;
            // Stamped with the local time when the record is built, not when it is logged.
            TimeStamp = DateTime.Now;
        }

        public string Method { get; }

        public string Target { get; }

        public DateTime TimeStamp { get; }
    }
}
