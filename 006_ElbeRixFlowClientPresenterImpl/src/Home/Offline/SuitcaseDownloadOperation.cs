/*
 * Runs one suitcase download for the presenter and reports its outcome through three callbacks:
 * completed, an error message, or theft. It refuses to start while offline data is in use, then
 * asks the authentication resolver. The runtime download reports failures through the nested
 * delegate, which maps server and client failures to the error or theft callback. New contents go
 * to the injected handler before onCompleted is called, and exceptions thrown after a callback has
 * ended the run are swallowed.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home.Offline
{
    public class SuitcaseDownloadOperation : ISuitcaseDownloadOperation
    {
        /// <summary>
        /// Converts runtime download events into the callbacks; progress events are ignored.
        /// </summary>
        class DownloadDelegate : ISuitcaseDownloadDelegate
        {
            readonly Action _onCompleted;
            readonly Action<string> _onError;
            readonly Action _onThief;

            public DownloadDelegate(Action onCompleted, Action<string> onError, Action onThief)
            {
                _onCompleted = onCompleted;
                _onError = onError;
                _onThief = onThief;
            }

            /// <summary>
            /// A cancelled download counts as completed, the same as a finished one.
            /// </summary>
            public void DownloadCancelled(DateTime? previousDate)
            {
                _onCompleted();
            }

            /// <summary>
            /// A failure that is neither a server nor a client failure calls no callback.
            /// </summary>
            public void DownloadFailed(FlowFailure message)
            {
                string detail;
                
                if (message is FlowServerFailure server)
                {
                    detail = server.DetailText;

                    // The OfflineThief reason calls onThief with no message; every other server
                    // reason becomes an error carrying the detail text, or an empty string when
                    // that is null.
                    if (server.Reason == FlowServerFailureReason.OfflineThief)
                        _onThief();
                    else
                        _onError(detail ?? string.Empty);
                }
                else if (message is FlowClientFailure client)
                {
                    detail = client.DetailText;
                    _onError(detail ?? string.Empty);
                }
            }

            public void DownloadFinished(DateTime lastSync)
            {
                _onCompleted();
            }

            public void DownloadPartiallyCompleted(int index)
            {
            }

            public void DownloadStarted(int totalCount)
            {
            }
        }

        readonly Runtime.Suitcases.SuitcaseDownloadOperation _operation;
        readonly DateTime? _previousDownloadDate;
        readonly Func<SuitcaseContents, ValueTask> _handleNewContents;
        readonly IAuthenticationResolver _authenticationResolver;
        readonly Func<bool> _isOfflineDataInUse;
        readonly string _offlineDataInUseErrorMessage;

        public SuitcaseDownloadOperation(
            Runtime.Suitcases.SuitcaseDownloadOperation operation,
            DateTime? previousDownloadDate,
            Func<SuitcaseContents, ValueTask> handleNewContents,
            IAuthenticationResolver authenticationResolver,
            Func<bool> isOfflineDataInUse,
            string offlineDataInUseErrorMessage)
        {
            _operation = operation;
            _previousDownloadDate = previousDownloadDate;
            _handleNewContents = handleNewContents;
            _authenticationResolver = authenticationResolver;
            _isOfflineDataInUse = isOfflineDataInUse;
            _offlineDataInUseErrorMessage = offlineDataInUseErrorMessage;
        }

        /// <summary>
        /// async void: callers cannot await it, and an exception no callback has reported yet goes
        /// to onError, so callbacks are the only signal.
        /// </summary>
        public async void Run(Action onCompleted, Action<string> onError, Action onThief)
        {
            // Set once a callback has ended the run (the download reports its failures through the
            // delegate and then rethrows them), so no exception is reported a second time.
            var ended = false;
            try
            {
                if (_isOfflineDataInUse())
                {
                    onError(_offlineDataInUseErrorMessage);
                    // onError is called directly here and the run ends without any download.
                    return;
                }
                
                // The resolver gets a callback that passes an exception's message to onError; a
                // false result ends the run without calling any callback here.
                var authenticated = await _authenticationResolver.ResolveOfflineDownloadAuthentication(_operation.Suitcase, ex => onError(ex.Message));

                if (!authenticated)
                    return;

                // The delegate's completion callback is a no-op, so a finished or cancelled
                // download does not call onCompleted; that happens only after the contents are
                // handled. The error and theft callbacks set ended before they run.
                var newContents = await _operation.Download(new DownloadDelegate(Fun.Nop, m => { ended = true; onError(m); }, () => { ended = true; onThief(); }), new TimeMeasurement(null), _previousDownloadDate);

                await _handleNewContents(newContents);

                // Set before onCompleted, so an exception thrown by onCompleted itself is not then
                // reported through onError.
                ended = true;
                onCompleted();
            }
            catch (Exception ex) when (!ended)
            {
                try
                {
                    // Wrapped so an exception from onError cannot escape the async void method,
                    // where no caller could catch it.
                    onError(ex.Message);
                }
                catch
                {
                }
            }
            catch
            {
            }
        }
    }
}
