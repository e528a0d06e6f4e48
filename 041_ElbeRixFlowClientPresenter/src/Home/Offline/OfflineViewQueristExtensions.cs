/*
 * Derives facts about one group from the offline querist's basic lookups: item statuses, sent and
 * total counts, the group's index and item timestamps. Each call enumerates the group's item ids
 * through the querist again, so results follow the querist's current contents.
 */
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public static class OfflineViewQueristExtensions
    {
        public static IEnumerable<TransactionStatus> AllTransactionStatuses(
            this IOfflineViewQuerist querist, string groupId)
        {
            return querist.ItemIdsInGroup(groupId).
                Select(id => querist.StatusOfQueueItem(groupId, id));
        }

        public static int CompletedItemsInGroup(this IOfflineViewQuerist querist, string groupId)
        {
            // Only Sent items count as completed; for statuses Sent, Error, Sent the result is 2.
            return querist.AllTransactionStatuses(groupId).Count(s => s == TransactionStatus.Sent);
        }

        public static int TotalItemsInGroup(this IOfflineViewQuerist querist, string groupId)
        {
            return querist.ItemIdsInGroup(groupId).Count();
        }

        public static IMaybe<int> IndexOfGroup(this IOfflineViewQuerist querist, string groupId)
        {
            // Checks group indexes in ascending order and returns the first whose id matches, or
            // none when no group has that id.
            return Enumerable.Range(0, querist.NumberOfQueueGroups()).
                FirstIndexOrNone(i => querist.IdOfQueueGroup(i) == groupId);
        }

        public static IEnumerable<DateTime> AllTimestamps(this IOfflineViewQuerist querist, 
            string groupId)
        {
            return querist.ItemIdsInGroup(groupId).
                Select(id => querist.TimestampOfQueueItem(groupId, id));
        }
    }
}
