/*
 * Maps exceptions from HTTP calls onto TransportException. HandleException never returns normally:
 * each branch throws, either a new TransportException or the original exception.
 */
using ElbeRix.Flow.Strings;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class HttpExceptionHandler
    {
        /// <summary>
        /// Called at throw time, so the message uses whatever translations the delegate returns at
        /// that moment.
        /// </summary>
        private readonly Func<Translations> _getTranslation;

        public HttpExceptionHandler(Func<Translations> getTranslation)
        {
            _getTranslation = getTranslation;
        }

        /// <summary>
        /// Throws the exception passed
        /// </summary>
        public void HandleException(Exception exception)
        {
            // This check runs first, so a TaskCanceledException that wraps an HttpRequestException
            // becomes a non-temporary TransportException.
            if (exception.InnerException is HttpRequestException statusException)
            {
                HandleStatusException(statusException);
            }

            // A timeout or cancellation is reported with the generic network text and flagged as
            // possibly temporary.
            if (exception is TaskCanceledException canceledException)
            {
                HandleCancellationException(canceledException);
            }

            // Anything matching neither case is thrown again as the same object.
            throw exception;
        }

        private void HandleCancellationException(TaskCanceledException canceledException)
        {
            throw new TransportException(canceledException, _getTranslation().GenericNetworkError)
            {
                IsPossiblyTemporary = true,
            };
        }

        private void HandleStatusException(HttpRequestException httpEx)
        {
            throw new TransportException(httpEx, httpEx.Message)
            {
                IsPossiblyTemporary = false,
            };
        }
    }
}
