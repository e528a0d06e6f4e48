/*
 * Holds the connection flag and the error-prompt event shared by the exception-handling server
 * buses. Buses switch Offline and raise PromptError, and subscribers present the error and may
 * signal completion.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Client.Admin
{
    public class ExceptionHandlerServerBusState
    {
        public bool Offline { get; private set; }

        public event Action<FlowClientUserMessageException, UserInteractionEventArgs> PromptError;

        /// <summary>
        /// Each call creates a fresh TaskCompletionSource and passes it in the event arguments; a
        /// caller that awaits it waits until a subscriber completes it. With no subscriber, the
        /// event is skipped but the source is still returned.
        /// </summary>
        public void OnPromptError(FlowClientUserMessageException message, out TaskCompletionSource<bool> taskCompletionSource)
        {
            taskCompletionSource = new TaskCompletionSource<bool>();
            this.PromptError?.Invoke(message, new UserInteractionEventArgs(taskCompletionSource));
        }

        public void GoOffline()
        {
            this.Offline = true;
        }

        public void GoOnline()
        {
            this.Offline = false;
        }
    }
}
