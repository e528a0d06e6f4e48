/*
 * Carries a single serializable client log entry: its message, time and exception.
 */
using System;

namespace ElbeRix.Common.Log
{
    [Serializable]
    public class ClientLog
    {
        public string Message { get; set; }
        public DateTime LogTime { get; set; }
        public Exception Exception { get; set; }
    }
}
