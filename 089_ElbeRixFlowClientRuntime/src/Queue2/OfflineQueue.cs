/*
 * Holds an ordered snapshot of offline queue item groups. Changes never touch an existing queue:
 * WithGroups and Select each build a new queue, and GetGroup looks a group up by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.Queue2
{
    public class OfflineQueue
    {
        public OfflineQueue(IEnumerable<OfflineQueueItemGroup> groups)
        {
            // ToList copies the incoming sequence once, so a lazy selector in Select runs here a
            // single time and later changes to the source do not show up in Groups.
            Groups = groups.ToList();
        }

        public OfflineQueue WithGroups(IEnumerable<OfflineQueueItemGroup> newGroups)
        {
            return new OfflineQueue(newGroups);
        }

        public OfflineQueue Select(Func<OfflineQueueItemGroup, OfflineQueueItemGroup> selector)
        {
            return WithGroups(Groups.Select(selector));
        }

        public IReadOnlyList<OfflineQueueItemGroup> Groups { get; }

        /// <summary>
        /// If several groups share an id, the first in list order wins; none is returned when
        /// nothing matches.
        /// </summary>
        public IMaybe<OfflineQueueItemGroup> GetGroup(string id) => Groups.FirstOrNone(g => g.Id == id);
    }
}
