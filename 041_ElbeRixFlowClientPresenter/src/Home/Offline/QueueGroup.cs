/*
 * Reads a queue group's display data from the offline querist on demand: name, icon, processed
 * count, date range and one overall transaction status. Nothing is cached, so each call goes back
 * to the querist and the status reader.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared;
using System;
using System.Globalization;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public class QueueGroup
    {
        private readonly IOfflineViewQuerist _querist;
        private readonly string _id;
        private readonly IQueueStatusReader _statusReader;
        private readonly IDateTimeStrings _dateTimeStrings;

        public QueueGroup(IOfflineViewQuerist querist, string id, IQueueStatusReader statusReader, IDateTimeStrings dateTimeStrings)
        {
            _querist = querist;
            _id = id;
            _statusReader = statusReader;
            _dateTimeStrings = dateTimeStrings;
        }

        /// <summary>
        /// Will return a string that represents when the queue's data was entered (not necessarily saved off)
        /// </summary>
        public string DateRangeText(DateTime now, CultureInfo culture)
        {
            return _querist.DateRangeText(now, _id, _dateTimeStrings, culture);
        }

        public string Name() => _querist.NameOfQueueGroup(_id);

        public string Icon() => _querist.IconOfQueueGroup(_id);

        /// <summary>
        /// Formats completed over total; for example, three Sent items out of five give 3/5.
        /// </summary>
        public string Processed() => $@"{_querist.CompletedItemsInGroup(_id)}/{_querist.TotalItemsInGroup(_id)}";

        public string Id()
        {
            return _id;
        }
        
        public TransactionStatus Status()
        {
            // Precedence: any Sending item wins, then any Error, then the status of the last item,
            // and Sent when the group has no items. Example: statuses Sent, Error, Sent give
            // Error; statuses Sent, Sent give Sent.
            TransactionStatus[] statuses = GetAllItemStatuses().ToArray();
            if (statuses.Any(s => s == TransactionStatus.Sending))
                return TransactionStatus.Sending;
            
            return statuses.FirstOrNone(s => s == TransactionStatus.Error).
                Otherwise(() => statuses.Reverse().FirstOrNone().Otherwise(() => TransactionStatus.Sent));
        }

        private TransactionStatus GetItemStatus(string itemId)
        {
            // An item the status reader reports as running counts as Sending, whatever status the
            // querist stores for it.
            return _statusReader.IsRunning(_id, itemId) ? TransactionStatus.Sending : _querist.StatusOfQueueItem(_id, itemId);
        }

        private System.Collections.Generic.IEnumerable<TransactionStatus> GetAllItemStatuses()
        {
            return _querist.ItemIdsInGroup(_id).Select(GetItemStatus);
        }
    }
}
