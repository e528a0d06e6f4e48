/*
 * Starts the queue worker only while online and acts as its delegate. It tracks the one item
 * currently being sent and publishes a status message for every reported change. Presenters
 * subscribe through this class and call IsRunning to show an item as sending.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using System;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    /// <summary>
    /// Interact with the queued transaction data (eg data saved while offline) -
    /// states, queues, syncing, etc
    /// </summary>
    public class QueuedTransactionSender : IQueueStatusReader, IQueueWorkerDelegate
    {
        private readonly IQueueWorker _worker;
        private readonly IOnlinenessStatusProvider _onlinenessStatusProvider;
        private readonly Receiver<QueueStatusUpdateMessage> _updatePublisher = 
            new Receiver<QueueStatusUpdateMessage>();
        /// <summary>
        /// Only one group and item pair is held; a Sending change for another item replaces it.
        /// </summary>
        private (string groupId, string itemId) _currentlySendingTransaction = (string.Empty, string.Empty);

        public QueuedTransactionSender(IQueueWorker worker, IOnlinenessStatusProvider onlinenessStatusProvider)
        {
            _worker = worker;
            _onlinenessStatusProvider = onlinenessStatusProvider;
        }

        public void Run()
        {
            // When offline, Run returns without starting the worker, so no item is sent and the
            // worker reports no status changes.
            if (!_onlinenessStatusProvider.IsOnline())
                return;

            _worker.Run(this);
        }

        public void Subscribe(Action<QueueStatusUpdateMessage> action)
        {
            _updatePublisher.Subscribe(action);
        }

        public void Unsubscribe(Action<QueueStatusUpdateMessage> action)
        {
            _updatePublisher.Unsubscribe(action);
        }

        public void QueueItemStatusChanged(string groupId, string itemId, TransactionStatus newStatus)
        {
            // Any status other than Sending clears the tracked pair, even if it is reported for a
            // different item than the one being tracked.
            if (newStatus == TransactionStatus.Sending)
                _currentlySendingTransaction = (groupId, itemId);
            else
                _currentlySendingTransaction = (string.Empty, string.Empty);

            // The pair is updated before publishing, so subscribers that call IsRunning from their
            // handlers already see the new state.
            _updatePublisher.Publish(new QueueStatusUpdateMessage(groupId, itemId));
        }

        public bool IsRunning(string groupId, string itemId)
        {
            var (_groupId, _itemId) = _currentlySendingTransaction;
            return _groupId == groupId && _itemId == itemId;
        }
    }
}
