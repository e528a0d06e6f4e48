/*
 * Collects offline queue item groups in insertion order and passes them to a new OfflineQueue;
 * RemoveAll drops every group the predicate matches.
 */
using System;

using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Runtime.Queue2.Builder
{
  public class OfflineQueueBuilder
  {
    private readonly List<OfflineQueueItemGroup> _groups = new List<OfflineQueueItemGroup>();

    public OfflineQueueBuilder Add(OfflineQueueItemGroup group)
    {
      _groups.Add(group);
      return this;
    }

    public void RemoveAll(Predicate<OfflineQueueItemGroup> pred)
    {
      _groups.RemoveAll(pred);
    }

    public OfflineQueue Build()
    {
      return new OfflineQueue(_groups);
    }
  }
}
