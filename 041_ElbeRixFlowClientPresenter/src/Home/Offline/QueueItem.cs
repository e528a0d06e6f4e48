/*
 * Live view of one offline queue item, addressed by group id and item id. Title, error message and
 * status are fetched from the querist on each call rather than stored.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public class QueueItem
    {
        private readonly IOfflineViewQuerist _querist;
        private readonly string _groupId;
        private readonly string _itemId;
        private readonly Func<bool> _isRunningFunc;

        public QueueItem(IOfflineViewQuerist querist, string groupId, string itemId, Func<bool> isRunningFunc)
        {
            _querist = querist;
            _groupId = groupId;
            _itemId = itemId;
            _isRunningFunc = isRunningFunc;
        }

        internal string GroupId() => _groupId;

        public string ItemId() => _itemId;

        public string Title() => _querist.TitleOfQueueItem(_groupId, _itemId);

        public string ErrorMessage() => _querist.ErrorMessageOfQueueItem(_groupId, _itemId);

        public TransactionStatus Status()
        {
            // While the supplied running check returns true, the item reports Sending, whatever
            // status the querist holds.
            if (_isRunningFunc.Invoke()) return TransactionStatus.Sending;
            return _querist.StatusOfQueueItem(_groupId, _itemId);
        }
    }
}
