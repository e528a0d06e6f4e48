/*
 * Answers the offline screen's questions about downloaded suitcases and the work queue, and
 * removes or retries queue items. The queue and the suitcase list are snapshots held in fields.
 * Every query reads those snapshots, so they go stale until RefreshQueue prunes old groups and
 * fetches both again. RemoveQueueItem changes the stored queue itself after the external removal,
 * so the screen sees the change without a refresh. A retry first checks authentication for the
 * item's workflow, and any failure is logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Queue2;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using Suitcase = ElbeRix.Flow.Client.Runtime.Suitcases.Suitcase;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home.Offline
{
    public class OfflineViewBridge : Bridge, IOfflineViewQuerist, IOfflineViewMutator
    {
        readonly Func<OfflineQueue> _getQueue;
        readonly Func<IReadOnlyCollection<Suitcase>> _getSuitcases;
        readonly Func<string> _getLanguageCode;
        readonly Action<string, string> _removeQueueItem;
        readonly Func<string, string, ValueTask> _resetQueueItem;
        readonly Action _removeOldQueueGroups;
        readonly IExceptionCaughtLogger _exceptionCaughtLogger;
        readonly IApplicationStateReader _applicationStateReader;
        readonly IAuthenticationResolver _authenticationResolver;
            
        /// <summary>
        /// Snapshots read by every query; RefreshQueue replaces both, and RemoveQueueItem also
        /// replaces _queue.
        /// </summary>
        OfflineQueue _queue;
        IReadOnlyCollection<Suitcase> _suitcases;

        public OfflineViewBridge(
            Func<OfflineQueue> getQueue,
            Func<IReadOnlyCollection<Suitcase>> getSuitcases,
            IExceptionCatcher errorHandler,
            Func<string> getLanguageCode,
            Action<string, string> removeQueueItem,
            Func<string, string, ValueTask> resetQueueItem,
            Action removeOldQueueGroups, IExceptionCaughtLogger exceptionCaughtLogger,
            IApplicationStateReader applicationStateReader,
            IAuthenticationResolver authenticationResolver) : base(errorHandler)
        {
            _getQueue = getQueue;
            _getSuitcases = getSuitcases;
            _getLanguageCode = getLanguageCode;
            _removeQueueItem = removeQueueItem;
            _resetQueueItem = resetQueueItem;
            _removeOldQueueGroups = removeOldQueueGroups;
            _exceptionCaughtLogger = exceptionCaughtLogger;
            _applicationStateReader = applicationStateReader;
            _authenticationResolver = authenticationResolver;

            // Both getters run here, so queries work right after construction without a first
            // RefreshQueue call.
            _suitcases = getSuitcases.Invoke();
            _queue = getQueue.Invoke();
        }

        public IMaybe<DateTime> DownloadDateOfSuitcase(Guid id)
        {
            // ContentsOrNull is null for a suitcase that was never downloaded, which gives an
            // empty result instead of a date.
            var contents = GetSuitcase(id).ContentsOrNull;
            return Actually.If(contents != null).Then(() => contents.FillDate);
        }

        public string IconOfSuitcase(Guid id) => GetSuitcase(id).IconIdentifier;

        public string IconOfQueueGroup(string id) => _queue.GetGroup(id).SelectOrEmpty(g => g.Icon);

        public int NumberOfQueueGroups() => _queue.Groups.Count;

        public int NumberOfQueueItemsInGroup(string id)
            => _queue.GetGroup(id).SelectOrZero(g => g.Items.Count);

        public SuitcaseStatus StatusOfSuitcase(Guid id)
        {
            var suitcase = GetSuitcase(id);

            // A suitcase without contents is NotDownloaded whatever else holds; only one with
            // contents is checked for IsExpired.
            return !suitcase.HasContents
                ? SuitcaseStatus.NotDownloaded
                : suitcase.ContentsOrNull.IsExpired
                    ? SuitcaseStatus.OldData
                    : SuitcaseStatus.UpToDate;
        }

        public string TitleOfSuitcase(Guid id) => GetSuitcase(id).Title(_getLanguageCode());
            
        IMaybe<OfflineQueueItem> GetItem(string groupId, string itemId) =>
            _queue.GetGroup(groupId).Bind(g => g.GetItem(itemId));

        public string TitleOfQueueItem(string groupId, string itemId) =>
            GetItem(groupId, itemId).SelectOrEmpty(i => i.Text);

        /// <summary>
        /// First throws InvalidOperationException when no suitcase in the current snapshot has this
        /// id, so every suitcase query expects an id taken from SuitcaseIds of the same snapshot.
        /// </summary>
        Suitcase GetSuitcase(Guid id) => _suitcases.First(s => s.Identifier == id);

        public IEnumerable<Guid> SuitcaseIds() => _suitcases.Select(s => s.Identifier);

        public void RefreshQueue()
        {
            // Old groups are removed before the queue is fetched again, so the new snapshot no
            // longer holds them.
            _removeOldQueueGroups();
            _queue = _getQueue();
            _suitcases = _getSuitcases();
        }

        /// <summary>
        /// Indexes the current snapshot directly; index is expected to lie between 0 and
        /// NumberOfQueueGroups() - 1 of that same snapshot.
        /// </summary>
        public string IdOfQueueGroup(int index) => _queue.Groups[index].Id;

        public string NameOfQueueGroup(string id) =>
            _queue.GetGroup(id).SelectOrEmpty(g => g.Title);

        public IEnumerable<string> ItemIdsInGroup(string groupId) =>
            _queue.GetGroup(groupId).SelectOrEmpty(g => g.Items.Select(i => i.Id));

        /// <summary>
        /// A group or item that is not in the snapshot reads as Pending, not as Error.
        /// </summary>
        public TransactionStatus StatusOfQueueItem(string groupId, string itemId) =>
            GetItem(groupId, itemId)
                .Select(i => StatusMapper.MapStatus(i.Status))
                .Otherwise(TransactionStatus.Pending);

        public void RemoveQueueItem(string groupId, string itemId)
        {
            _removeQueueItem(groupId, itemId);
            // Each group goes through Choose with a Maybe that is empty only for an item whose id
            // equals itemId, so the local snapshot drops the removed item without waiting for
            // RefreshQueue.
            _queue = _queue
                .Select(group => group.Choose(item =>
                    Actually.If(item.Id != itemId).Then(() => item)));
        }

        public async Task RetryQueueItem(string groupId, string itemId)
        {
            try
            {
                // When the item is no longer in the snapshot the reset goes ahead (true);
                // otherwise it runs only if HasAuthentication returns true.
                var shouldReset = await GetItem(groupId, itemId).Match(
                    i => HasAuthentication(i, groupId),
                    () => Task.FromResult(true));

                if (!shouldReset)
                    return;

                await _resetQueueItem(groupId, itemId);
            }
            catch (Exception e)
            {
                // A failure in the lookup, the authentication or the reset is logged and
                // swallowed, so the returned task always completes normally.
                _exceptionCaughtLogger.Caught(e);
            }
        }

        async Task<bool> HasAuthentication(OfflineQueueItem queueItem, string groupId)
        {
            // Without a runtime session there is no way to authenticate, so the retry is skipped.
            if (!_applicationStateReader.ReadRuntimeSession().TryGetValue(out var session))
                return false;

            // The inner await yields the optional workflow header; with no header no
            // authentication is needed and the result is true, otherwise the resolver decides.
            return await (await session.TryGetWorkflowHeaderOfQueueItem(queueItem, groupId)).Match(
                async h => await _authenticationResolver.ResolveRunTimeAuthentication(h),
                () => Task.FromResult(true));
        }

        /// <summary>
        /// DateTime.MinValue stands for a missing group or item, here and in
        /// LastModifiedDateOfQueueGroup.
        /// </summary>
        public DateTime TimestampOfQueueItem(string groupId, string itemId) =>
            GetItem(groupId, itemId).Select(i => i.Timestamp).Otherwise(DateTime.MinValue);

        public DateTime LastModifiedDateOfQueueGroup(string id) =>
            _queue.GetGroup(id).Select(g => g.LastModifiedDate).Otherwise(DateTime.MinValue);

        public string ErrorMessageOfQueueItem(string groupId, string item) =>
            GetItem(groupId, item).SelectOrEmpty(i => i.LastErrorMessage);
    }
}
