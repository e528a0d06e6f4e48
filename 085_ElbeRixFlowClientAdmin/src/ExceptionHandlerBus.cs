/*
 * Wraps calls to a flow server gateway so that failures become user prompts, an offline flag and
 * an error marker instead of exceptions. Each call goes through the base bus's CallAsync. Success
 * marks the shared ExceptionHandlerServerBusState online and clears LastCallHadError. A failure is
 * handled according to its exception type: it may switch that state offline or raise its
 * PromptError event, and it yields the default of the result type. Session errors are passed to
 * SessionHandler.Current, which can end the session or ask for the call to be retried.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Client.Admin
{
    public class ExceptionHandlerBus<T> : AsyncServerErrorTranslationBus<T>
        where T : IFlowServerGateway
    {
        private readonly ExceptionHandlerServerBusState exceptionHandlerServerBusState;
        /// <summary>
        /// True after a call that failed and whose exception was swallowed, and reset only by a
        /// successful call; a call whose exception escapes leaves it unchanged.
        /// </summary>
        public bool LastCallHadError { get; private set; }

        public ExceptionHandlerBus(T server, Translations translations, ExceptionHandlerServerBusState exceptionHandlerServerBusState)
            : base(server, translations)
        {
            this.exceptionHandlerServerBusState = exceptionHandlerServerBusState;
        }

        /// <summary>
        /// Returns the server's result, or default(TResult) after a handled failure, so callers
        /// with reference or nullable results should check for null. With throwWhenException set,
        /// any exception propagates with no prompt and no state change.
        /// </summary>
        public async Task<TResult> TryCallAsync<TResult>(Func<T, TimeMeasurement, Task<Communication.FlowServerResponse<TResult>>> call, TimeMeasurement measurement, bool silent = false, bool throwWhenException = false)
        {
            if (throwWhenException)
            {
                var result = await base.CallAsync(call, measurement);
                CallSuccessful();
                return result;
            }
            try
            {
                var result = await base.CallAsync(call, measurement);
                CallSuccessful();
                return result;
            }
            catch (FlowClientUserMessageException flowClientUserMessage)
            {
                // A retry re-enters this method with the same delegate and measurement; without a
                // retry, the error flag is set and default is returned.
                if (await this.ShouldCallBeRepeated(flowClientUserMessage, silent))
                    return await this.TryCallAsync(call, measurement);

                else
                    this.LastCallHadError = true;
                return default(TResult);
            }
            catch (WebException we)
            {
                this.HandleWebException(silent, we);
                this.LastCallHadError = true;
                return default(TResult);
            }
            catch (AggregateException aex)
            {
                // Handle rethrows a new AggregateException that holds every inner exception for
                // which the callback returns false. That exception leaves the method, because the
                // general catch below does not catch exceptions thrown from a sibling catch, so
                // LastCallHadError is not set for it.
                aex.Handle(innerException =>
                {
                    if (innerException is WebException we)
                    {
                        this.HandleWebException(silent, we);
                        return true;
                    }
                    else if (innerException is FlowClientUserMessageException flowClientUserMessage)
                    {
                        // Unlike in the direct catch, a user-message error inside an aggregate is
                        // only prompted and is never passed to ShouldCallBeRepeated.
                        if (!silent)
                            this.exceptionHandlerServerBusState.OnPromptError(flowClientUserMessage, out var taskCompletionSource);

                        return true;
                    }
                    else
                        return false;
                });

                this.LastCallHadError = true;
                return default(TResult);
            }
            catch (Exception)
            {
                this.LastCallHadError = true;
                return default(TResult);
            }
        }

        /// <summary>
        /// The same call for replies that carry no result.
        /// </summary>
        public Task TryCallAsync(Func<T, TimeMeasurement, Task<Communication.FlowServerVoidResponse>> call, TimeMeasurement measurement, bool silent = false)
        {
            // Adapts the void reply to the generic overload, using string as the result type; the
            // result is discarded, and exceptions are always handled because throwWhenException
            // stays false.
            return TryCallAsync<string>(async (server, m) => await call(server, m), measurement, silent);
        }

        /// <summary>
        /// Returns true only for an inactive-sitting error when the session handler asks for a
        /// retry. An invalid-sitting error is prompted even when silent, and the session is ended
        /// only after a PromptError subscriber completes the task source.
        /// </summary>
        private async Task<bool> ShouldCallBeRepeated(FlowClientUserMessageException flowClientUserMessage, bool silent)
        {
            if (flowClientUserMessage.IsInvalidSittingError)
            {
                this.exceptionHandlerServerBusState.OnPromptError(flowClientUserMessage, out var taskCompletionSource);
                await taskCompletionSource.Task;
                SessionHandler.Current.EndSession(true);
            }
            else if (flowClientUserMessage.IsInactiveSittingError)
            {
                SessionHandler.Current.InactivateSession(flowClientUserMessage.Message);
                if (SessionHandler.Current.Retry)
                    return true;
            }
            else if (!silent)
            {
                this.exceptionHandlerServerBusState.OnPromptError(flowClientUserMessage, out var taskCompletionSource);
            }

            return false;
        }

        private void HandleWebException(bool silent, WebException we)
        {
            // Going offline happens before the prompt, so PromptError subscribers already see
            // Offline set.
            this.exceptionHandlerServerBusState.GoOffline();
            if (!silent)
                this.exceptionHandlerServerBusState.OnPromptError(we.ToUserMessageException(this.Translations), out var taskCompletionSource);
        }

        private void CallSuccessful()
        {
            this.exceptionHandlerServerBusState.GoOnline();
            this.LastCallHadError = false;
        }
    }
}
