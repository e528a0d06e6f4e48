/*
 * Drives the view that lists the queued items of a single offline queue group. The constructor
 * builds the initialize, remove and retry commands. Status messages from the shared queue status
 * reader refresh single items. Each QueueItem receives a running check that asks the status reader
 * when it is called, so its sending state is read at that moment and not at creation. View updates
 * after mutations and status messages are wrapped in the UI thread runner before being posted.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public class OfflineQueueViewPresenter : PagePresenter<IOfflineQueueView>, IOfflineQueueViewPresenter
    {
        private readonly IOfflineViewQuerist _querist;
        private readonly IOfflineViewMutator _mutator;
        private readonly IDateTimeStrings _dateTimeStrings;
        private readonly string _groupId;
        private readonly IQueueStatusReader _statusReader;
        private readonly IUIThreadRunner _runner;

        public OfflineQueueViewPresenter(IOfflineViewQuerist querist, 
            IOfflineViewMutator mutator,
            IDateTimeStrings dateTimeStrings,
            string groupId,
            IQueueStatusReader statusReader,
            IUIThreadRunner runner)
        {
            _querist = querist;
            _mutator = mutator;
            _dateTimeStrings = dateTimeStrings;
            _groupId = groupId;
            _statusReader = statusReader;
            _runner = runner;

            // This subscription is made for every presenter instance and removed when its view
            // unenrols. The presenter only reacts to messages for its own group.
            _statusReader.Subscribe(ReceiveQueueUpdate);

            OnInitialize = new ActionStartableCommand(Initialize);
            OnRemove = new ActionStartableCommand<QueueItem>(Remove);
            OnRetry = new ActionStartableCommand<QueueItem>(Reset);
        }

        public IStartableCommand OnInitialize { get; }
        public IStartableCommand<QueueItem> OnRemove { get; }
        public IStartableCommand<QueueItem> OnRetry { get; }

        protected override void OnViewUnenrolled()
        {
            _statusReader.Unsubscribe(ReceiveQueueUpdate);
        }

        private void Initialize()
        {
            View.Post(v => v.Initialize(_querist.DateRangeText(DateTime.Now, _groupId,
                _dateTimeStrings, CultureInfo.CurrentCulture), CreateItems()));
        }

        /// <summary>
        /// The retry task is awaited before the view update is queued, so the item is refreshed
        /// only after the mutator's task has completed.
        /// </summary>
        private async void Reset(QueueItem item)
        {
            await _mutator.RetryQueueItem(item.GroupId(), item.ItemId());
            _runner.Run(() => View.Post(v => v.UpdateItem(item)));
        }

        private void Remove(QueueItem item)
        {
            _mutator.RemoveQueueItem(item.GroupId(), item.ItemId());
            _runner.Run(() => View.Post(v => v.RemoveItem(item)));
        }

        /// <summary>
        /// Items are shown in the reverse of the querist's order; for ids a, b, c the view receives
        /// c, b, a.
        /// </summary>
        private IReadOnlyList<QueueItem> CreateItems()
        {
            var items = _querist.ItemIdsInGroup(_groupId).Select(CreateItem).ToList();
            items.Reverse();
            return items;
        }

        private QueueItem CreateItem(string itemId)
        {
            return new QueueItem(_querist, _groupId, itemId, () => _statusReader.IsRunning(_groupId, itemId));
        }

        private void ReceiveQueueUpdate(QueueStatusUpdateMessage message)
        {
            if (message.GroupId != _groupId)
                return;

            // A new QueueItem is built from the message's item id instead of reusing an earlier
            // instance, so its running check and data come fresh from the reader and querist.
            _runner.Run(() => View.Post(v => v.UpdateItem(CreateItem(message.ItemId))));
        }
    }
}
