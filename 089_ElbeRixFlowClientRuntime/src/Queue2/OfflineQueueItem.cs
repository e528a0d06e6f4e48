/*
 * One queue entry whose id, text and timestamp are fixed when it is built. Status and last error
 * message come from delegates supplied by the owner, so every read reflects the current state.
 */
using System;
using ElbeRix.Flow.Client.Runtime.Queue;

namespace ElbeRix.Flow.Client.Runtime.Queue2
{
    public class OfflineQueueItem
    {
        private readonly Func<QueueItemStatus> _getStatus;
        private readonly Func<string> _getLastErrorMessage;

        public OfflineQueueItem(string id, string text, Func<QueueItemStatus> getStatus, Func<string> getLastErrorMessage, DateTime timestamp)
        {
            _getStatus = getStatus;
            _getLastErrorMessage = getLastErrorMessage;

            Id = id;
            Text = text;
            Timestamp = timestamp;
        }

        public string Id { get; }
        public string Text { get; }
        public QueueItemStatus Status => _getStatus();
        public DateTime Timestamp { get; }
        /// <summary>
        /// The delegate runs on every read, and a null message comes back as an empty string, so
        /// callers never see null here.
        /// </summary>
        public string LastErrorMessage => _getLastErrorMessage() ?? string.Empty;
    }
}
