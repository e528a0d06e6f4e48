/*
 * Accumulates items for one offline queue group, together with its id, process, title and icon,
 * then produces an OfflineQueueItemGroup. The group copies the item list, so items added after
 * Build do not change it.
 */
using System;

using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Runtime.Queue2.Builder
{
  public class OfflineQueueItemGroupBuilder
  {
    /// <summary>
    /// Passed through without being called, so the built group computes its date each time it is
    /// read.
    /// </summary>
    private readonly Func<DateTime> _getLastModifiedDate;
    private readonly List<OfflineQueueItem> _items = new List<OfflineQueueItem>();

    public OfflineQueueItemGroupBuilder(string id,
                                        Guid processId,
                                        string title,
                                        string icon,
                                        Func<DateTime> getLastModifiedDate)
    {
      Id = id;
      ProcessId = processId;
      Title = title;
      Icon = icon;
      _getLastModifiedDate = getLastModifiedDate;
    }

    public string Id { get; }
    public Guid ProcessId { get; }
    public string Title { get; }
    public string Icon { get; }

    public OfflineQueueItemGroupBuilder Add(OfflineQueueItem item)
    {
      _items.Add(item);
      return this;
    }

    public OfflineQueueItemGroup Build()
    {
      return new OfflineQueueItemGroup(Id, ProcessId, Title, Icon, _items, _getLastModifiedDate);
    }
  }
}
