/*
 * Event data carrying a TaskCompletionSource, so a handler can report through it when a user
 * interaction has finished and with what boolean result.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client
{
    public class UserInteractionEventArgs : EventArgs
    {
        public TaskCompletionSource<bool> UserInteractionDone { get; set; }
        public UserInteractionEventArgs(TaskCompletionSource<bool> tcs)
        {
            UserInteractionDone = tcs;
        }
    }
}
