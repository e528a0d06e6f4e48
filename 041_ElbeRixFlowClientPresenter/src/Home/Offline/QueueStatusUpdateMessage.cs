/*
 * Carries the group id and item id that identify one queue item in a status update.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public class QueueStatusUpdateMessage
    {
        public QueueStatusUpdateMessage(string groupId, string itemId)
        {
            GroupId = groupId;
            ItemId = itemId;
        }

        public string GroupId { get; }

        public string ItemId { get; }
    }
}
