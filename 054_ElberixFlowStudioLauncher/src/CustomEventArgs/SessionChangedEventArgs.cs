/*
 * Event data carrying a single value, a session count, to handlers.
 */
namespace Elberix.Flow.Studio.Launcher.CustomEventArgs
{
    using System;

    public class SessionChangedEventArgs : EventArgs
    {
        public int SessionCount { get; set; }
    }
}
