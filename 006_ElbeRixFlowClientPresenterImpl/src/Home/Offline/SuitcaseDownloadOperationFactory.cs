/*
 * Builds download operations for the suitcases of the runtime session, or a null operation when
 * the id matches none of them. Each real operation renews the suitcase against the session and
 * passes its current fill date as the previous download date. Offline data counts as in use while
 * the session has paused offline jobs for that suitcase or any pending offline transactions.
 * Storing new contents and writing the session go through one semaphore shared by every operation
 * from this factory, so concurrent downloads do not interleave their writes.
 */
using System;
using System.Linq;
using System.Threading;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using Suitcase = ElbeRix.Flow.Client.Runtime.Suitcases.Suitcase;
using ElbeRix.Framework.Util;
using SuitcaseDownloadOperation = ElbeRix.Flow.Client.Presenter.Impl.Home.Offline.SuitcaseDownloadOperation;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home.Offline
{
    public class SuitcaseDownloadOperationFactory : ISuitcaseDownloadOperationFactory
    {
        public SuitcaseDownloadOperationFactory(
            RuntimeSession session, IAuthenticationResolver authenticationResolver,
            IApplicationStateWriter stateWriter)
        {
            _session = session;
            _authenticationResolver = authenticationResolver;
            _stateWriter = stateWriter;
        }

        /// <summary>
        /// An initial count of 1 with a maximum of 1 admits one holder at a time. It is released in
        /// finally, so a failing SetContents or PutSession does not block later downloads.
        /// </summary>
        readonly SemaphoreSlim _storageSemaphore = new SemaphoreSlim(1, 1);
        readonly RuntimeSession _session;
        readonly IAuthenticationResolver _authenticationResolver;
        readonly IApplicationStateWriter _stateWriter;

        public ISuitcaseDownloadOperation Create(Guid suitcaseId) =>
            _session.Suitcases.FirstOrNone(s => s.Identifier == suitcaseId)
                .Select(Create)
                .Otherwise(CreateNull);

        ISuitcaseDownloadOperation Create(Suitcase suitcase) =>
            new SuitcaseDownloadOperation(suitcase.Renew(_session),
                suitcase.ContentsOrNull?.FillDate, async newContents =>
                {
                    await _storageSemaphore.WaitAsync();

                    try
                    {
                        // Contents are stored before the session is written, both under the
                        // semaphore.
                        await suitcase.SetContents(newContents);
                        await _stateWriter.PutSession(_session);
                    }
                    finally
                    {
                        _storageSemaphore.Release();
                    }
                }, _authenticationResolver, () => IsOfflineDataInUse(suitcase), _session.FlowSession.Translations.WorfkowsIsInProgress);

        ISuitcaseDownloadOperation CreateNull() => new NullSuitcaseDownloadOperation();

        /// <summary>
        /// Passed in as a lambda, so the operation checks it when Run starts and sees the session
        /// as it is then, not as it was at creation.
        /// </summary>
        bool IsOfflineDataInUse(Suitcase suitcase)
        {
            return _session.HasPausedOfflineJobs(suitcase.Identifier) ||
                   _session.HasPendingOfflineTransactions();
        }
    }
}
